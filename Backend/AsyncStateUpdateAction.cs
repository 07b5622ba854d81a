/*
 * Holds one asynchronous state transition: a reducer that turns the current state into a task
 * producing the next state, plus a concurrency setting callers read through GetConcurrency.
 * Exactly one of the two reducer fields is set, chosen by the constructor used.
 */
using System;
using System.Threading.Tasks;
internal class AsyncStateUpdateAction<TState> : IAsyncStateUpdateAction<TState>, IStateUpdateAction where TState : class
{
    public readonly StateUpdateConcurrency Concurrency;

    private readonly Func<TState, Task<TState>> reducer;

    private readonly Func<TState, object, Task<TState>> payloadReducer;

    private readonly object payload;

    public AsyncStateUpdateAction(Func<TState, Task<TState>> reducer, StateUpdateConcurrency descriptor)
    {
        Concurrency = descriptor;
        // A null reducer is rejected at construction, so ApplyAsync never calls a null delegate in
        // the payload-free form.
        this.reducer = reducer ?? throw new ArgumentNullException("reducer");
    }

    public AsyncStateUpdateAction(Func<TState, object, Task<TState>> reducer, object payload, StateUpdateConcurrency descriptor)
    {
        Concurrency = descriptor;
        payloadReducer = reducer ?? throw new ArgumentNullException("reducer");
        // The payload may be null; it is stored as given and passed unchanged on every ApplyAsync
        // call.
        this.payload = payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object GetPayload()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public StateUpdateConcurrency GetConcurrency()
    {
        return Concurrency;
    }

    public Task<TState> ApplyAsync(TState state)
    {
        // The payload reducer takes priority whenever the second constructor set it.
        if (payloadReducer != null)
        {
            return payloadReducer(state, payload);
        }
        return reducer(state);
    }
}
