/*
 * Pairs an action type with a reducer that takes the current state, the dispatch context and the
 * payload, and returns the next state either directly or as a ValueTask.
 */
using System;
using System.Threading.Tasks;
using Priravio;


internal class ReducerHandler<TState> : IActionHandler where TState : class
{
    /// <summary>
    /// Wraps the raw Type in an ActionType and chains to the matching constructor. The overload is
    /// chosen by the delegate's return type.
    /// </summary>
    public ReducerHandler(Type actionType, Func<TState, EffectDispatchContext, object, TState> reduce) : this(new ActionType(actionType), reduce)
    {
    }
    public ReducerHandler(Type actionType, Func<TState, EffectDispatchContext, object, ValueTask<TState>> reduceAsync) : this(new ActionType(actionType), reduceAsync)
    {
    }
    public ReducerHandler(ActionType actionType, Func<TState, EffectDispatchContext, object, TState> reduce)
    {
        ActionType = actionType;
        Reduce = reduce;
    }
    /// <summary>
    /// Only ReduceAsync is set here, and only Reduce in the synchronous constructor, so the other
    /// delegate stays null.
    /// </summary>
    public ReducerHandler(ActionType actionType, Func<TState, EffectDispatchContext, object, ValueTask<TState>> reduceAsync)
    {
        ActionType = actionType;
        ReduceAsync = reduceAsync;
    }
    public Func<TState, EffectDispatchContext, object, TState> Reduce { get; }
    public Func<TState, EffectDispatchContext, object, ValueTask<TState>> ReduceAsync { get; }
    public ActionType ActionType { get; }
}
