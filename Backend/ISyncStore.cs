using System;
using System.Threading;
using Priravio.Redux;

/// <summary>
/// A store that dispatches synchronously: actions, and state updates built from the current state.
/// </summary>
internal interface ISyncStore<TState> : IStore<TState> where TState : class, new()
{
    TState Dispatch<TAction>(TAction action, IDispatcher? dispatcher = null, CancellationToken ct = default);

    TState Dispatch(object action, IDispatcher? dispatcher = null, CancellationToken ct = default);

    TState Dispatch(Func<TState, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b);

    TState Dispatch<TAction>(TAction action, Func<TState, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b);

    TState Dispatch<TAction>(TAction action, Func<TState, TAction, TState> reducer, IDispatcher? dispatcher = null, StateUpdateConcurrency concurrency = StateUpdateConcurrency.eval_b);
}
