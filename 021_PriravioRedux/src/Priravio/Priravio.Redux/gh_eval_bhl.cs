using System;
using System.Threading.Tasks;
using Priravio;


internal class gh_eval_bhl<TState> : gh_eval_bho where TState : class, new()
{
    public gh_eval_bhl(Type actionType, Func<TState, EffectDispatchContext, EffectResult> handle)
    {
        ActionType = new ActionType(actionType);
        Handle = handle;
    }
    public gh_eval_bhl(Type actionType, Func<TState, EffectDispatchContext, ValueTask<EffectResult>> handleAsync)
    {
        ActionType = new ActionType(actionType);
        HandleAsync = handleAsync;
    }
    public ActionType ActionType { get; }
    public Func<TState, EffectDispatchContext, EffectResult> Handle { get; }
    public Func<TState, EffectDispatchContext, ValueTask<EffectResult>> HandleAsync { get; }
}
