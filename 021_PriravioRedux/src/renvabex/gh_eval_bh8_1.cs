using System;
internal class gh_eval_bh8<TState> : gh_eval_bh7<TState>, gh_eval_bh5 where TState : class
{
    private readonly gh_eval_bhv descriptor;

    private readonly Func<TState, TState> reducer;

    private readonly Func<TState, object, TState> payloadReducer;

    private readonly object payload;

    public gh_eval_bh8(Func<TState, TState> reducer, gh_eval_bhv descriptor)
    {
        this.descriptor = descriptor;
        this.reducer = reducer ?? throw new ArgumentNullException("reducer");
    }

    public gh_eval_bh8(Func<TState, object, TState> reducer, object payload, gh_eval_bhv descriptor)
    {
        this.descriptor = descriptor;
        payloadReducer = reducer ?? throw new ArgumentNullException("reducer");
        this.payload = payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public object eval_qc()
    {
        return payload;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public gh_eval_bhv eval_qd()
    {
        return descriptor;
    }

    public TState qe(TState state)
    {
        if (payloadReducer != null)
        {
            return payloadReducer(state, payload);
        }
        return reducer(state);
    }
}
