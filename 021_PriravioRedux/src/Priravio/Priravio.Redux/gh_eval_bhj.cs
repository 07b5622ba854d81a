using System;
using System.Threading.Tasks;
using Priravio;


internal class gh_eval_bhj<TState> : gh_eval_bho where TState : class
{
    public gh_eval_bhj(Type actionType, Func<TState, EffectDispatchContext, object, TState> reduce) : this(new ActionType(actionType), reduce)
    {
    }
    public gh_eval_bhj(Type actionType, Func<TState, EffectDispatchContext, object, ValueTask<TState>> reduceAsync) : this(new ActionType(actionType), reduceAsync)
    {
    }
    public gh_eval_bhj(ActionType actionType, Func<TState, EffectDispatchContext, object, TState> reduce)
    {
        ActionType = actionType;
        Reduce = reduce;
    }
    public gh_eval_bhj(ActionType actionType, Func<TState, EffectDispatchContext, object, ValueTask<TState>> reduceAsync)
    {
        ActionType = actionType;
        ReduceAsync = reduceAsync;
    }
    public Func<TState, EffectDispatchContext, object, TState> Reduce { get; }
    public Func<TState, EffectDispatchContext, object, ValueTask<TState>> ReduceAsync { get; }
    public ActionType ActionType { get; }
}
