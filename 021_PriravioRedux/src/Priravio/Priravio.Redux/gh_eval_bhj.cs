using System;
using System.Threading.Tasks;


internal class gh_eval_bhj<TState> : gh_eval_bho where TState : class
{
    public gh_eval_bhj(Type actionType, Func<TState, gh_eval_bhn, object, TState> reduce) : this(new gh_eval_bgw(actionType), reduce)
    {
    }
    public gh_eval_bhj(Type actionType, Func<TState, gh_eval_bhn, object, ValueTask<TState>> reduceAsync) : this(new gh_eval_bgw(actionType), reduceAsync)
    {
    }
    public gh_eval_bhj(gh_eval_bgw actionType, Func<TState, gh_eval_bhn, object, TState> reduce)
    {
        ActionType = actionType;
        Reduce = reduce;
    }
    public gh_eval_bhj(gh_eval_bgw actionType, Func<TState, gh_eval_bhn, object, ValueTask<TState>> reduceAsync)
    {
        ActionType = actionType;
        ReduceAsync = reduceAsync;
    }
    public Func<TState, gh_eval_bhn, object, TState> Reduce { get; }
    public Func<TState, gh_eval_bhn, object, ValueTask<TState>> ReduceAsync { get; }
    public gh_eval_bgw ActionType { get; }
}
