/*
 * Synchronous counterpart of AsyncStateUpdateAction: wraps a reducer from state to next state,
 * optionally with a payload, and a concurrency descriptor returned by GetConcurrency. Apply runs
 * whichever reducer the constructor set.
 */
using System;
internal class StateUpdateAction<TState> : ISyncStateUpdateAction<TState>, IStateUpdateAction where TState : class
{
    private readonly StateUpdateConcurrency descriptor;

    private readonly Func<TState, TState> reducer;

    private readonly Func<TState, object, TState> payloadReducer;

    private readonly object payload;

    public StateUpdateAction(Func<TState, TState> reducer, StateUpdateConcurrency descriptor)
    {
        this.descriptor = descriptor;
        // Throwing on null here guarantees Apply has a delegate to call in the payload-free form.
        this.reducer = reducer ?? throw new ArgumentNullException("reducer");
    }

    public StateUpdateAction(Func<TState, object, TState> reducer, object payload, StateUpdateConcurrency descriptor)
    {
        this.descriptor = descriptor;
        payloadReducer = reducer ?? throw new ArgumentNullException("reducer");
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
        return descriptor;
    }

    public TState Apply(TState state)
    {
        // The payload reducer wins; after construction exactly one of the two reducer fields is
        // non-null.
        if (payloadReducer != null)
        {
            return payloadReducer(state, payload);
        }
        return reducer(state);
    }
}
