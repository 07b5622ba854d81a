using System;
using System.Threading.Tasks;


internal class gh_eval_bhl<TState> : gh_eval_bho where TState : class, new()
{
    public gh_eval_bhl(Type actionType, Func<TState, gh_eval_bhn, EffectResult> handle)
    {
        ActionType = new gh_eval_bgw(actionType);
        Handle = handle;
    }
    public gh_eval_bhl(Type actionType, Func<TState, gh_eval_bhn, ValueTask<EffectResult>> handleAsync)
    {
        ActionType = new gh_eval_bgw(actionType);
        HandleAsync = handleAsync;
    }
    public gh_eval_bgw ActionType { get; }
    public Func<TState, gh_eval_bhn, EffectResult> Handle { get; }
    public Func<TState, gh_eval_bhn, ValueTask<EffectResult>> HandleAsync { get; }
}
