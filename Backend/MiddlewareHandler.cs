/*
 * Pairs an action type with middleware logic in either synchronous or ValueTask form. Each
 * constructor sets only one of Handle and HandleAsync and leaves the other null, so callers must
 * check which one is present.
 */
using System;
using System.Threading.Tasks;
using Priravio;


internal class MiddlewareHandler<TState> : IActionHandler where TState : class, new()
{
    public MiddlewareHandler(Type actionType, Func<TState, EffectDispatchContext, EffectResult> handle)
    {
        ActionType = new ActionType(actionType);
        Handle = handle;
    }
    public MiddlewareHandler(Type actionType, Func<TState, EffectDispatchContext, ValueTask<EffectResult>> handleAsync)
    {
        ActionType = new ActionType(actionType);
        HandleAsync = handleAsync;
    }
    public ActionType ActionType { get; }
    public Func<TState, EffectDispatchContext, EffectResult> Handle { get; }
    public Func<TState, EffectDispatchContext, ValueTask<EffectResult>> HandleAsync { get; }
}
