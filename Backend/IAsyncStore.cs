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

    Task<TState> UpdateAsync(Func<TState, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> UpdateAsync<TAction>(TAction action, Func<TState, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> UpdateAsync<TAction>(TAction action, Func<TState, TAction, TState> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> UpdateAsync(Func<TState, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> UpdateAsync<TAction>(TAction action, Func<TState, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);

    Task<TState> UpdateAsync<TAction>(TAction action, Func<TState, TAction, Task<TState>> generator, IDispatcher actionIntent, StateUpdateConcurrency generatedExecutionMode = StateUpdateConcurrency.a);
}
