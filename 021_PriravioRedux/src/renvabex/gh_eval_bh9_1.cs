using System;
using System.Threading.Tasks;
internal class gh_eval_bh9<TState> : gh_eval_bh6<TState>, gh_eval_bh5 where TState : class
{
    public readonly gh_eval_bhv eval_a;

    private readonly Func<TState, Task<TState>> reducer;

    private readonly Func<TState, object, Task<TState>> payloadReducer;

    private readonly object payload;

    public gh_eval_bh9(Func<TState, Task<TState>> reducer, gh_eval_bhv descriptor)
    {
        eval_a = descriptor;
        this.reducer = reducer ?? throw new ArgumentNullException("reducer");
    }

    public gh_eval_bh9(Func<TState, object, Task<TState>> reducer, object payload, gh_eval_bhv descriptor)
    {
        eval_a = descriptor;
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
        return eval_a;
    }

    public Task<TState> eval_qf(TState state)
    {
        if (payloadReducer != null)
        {
            return payloadReducer(state, payload);
        }
        return reducer(state);
    }
}
