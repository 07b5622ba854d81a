using System;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Redux;

/// <summary>
/// A store that dispatches asynchronously: actions, and state updates built from the current state.
/// </summary>
internal interface IAsyncStore<TState> : IStore<TState> where TState : class, new()
{
    Task<TState> eval_p3<TAction>(TAction action, IDispatcher actionIntent, CancellationToken ct = default);

    Task<TState> eval_p4(object action, IDispatcher? actionIntent, CancellationToken ct = default);

    Task<TState> eval_p5(Func<TState, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> eval_p6<TAction>(TAction action, Func<TState, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> eval_p7<TAction>(TAction action, Func<TState, TAction, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> eval_p8(Func<TState, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> eval_p9<TAction>(TAction action, Func<TState, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> eval_qa<TAction>(TAction action, Func<TState, TAction, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);
}
