/*
 * Turns handlers written for one specific action type into untyped middleware handlers keyed by
 * that type. Each wrapper casts the envelope payload to the action type before calling the
 * handler.
 */
using System;
using System.Threading.Tasks;


internal class MiddlewareBuilder<TState> where TState : class, new()
{
    public MiddlewareHandler<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, EffectResult> handler)
    {
        // This lambda returns a plain EffectResult, so the synchronous constructor is chosen and
        // only Handle is set. A payload of another type makes the cast throw.
        return new MiddlewareHandler<TState>(typeof(TAction), (TState state, EffectDispatchContext context) =>
        {
            return handler(state, (TAction)context.Envelope.Payload, context);
        });
    }
    public MiddlewareHandler<TState> OnAsync<TAction>(Func<TState, TAction, EffectDispatchContext, ValueTask<EffectResult>> handler)
    {
        // This lambda returns a ValueTask, so the async constructor is chosen and only HandleAsync
        // is set.
        return new MiddlewareHandler<TState>(typeof(TAction), (TState state, EffectDispatchContext context) =>
        {
            return handler(state, (TAction)context.Envelope.Payload, context);
        });
    }
    private EffectResult NoEffect()
    {
        return null;
    }
    private EffectResult Update(Func<TState, TState> update)
    {
        // Wraps the update function in a state-update action with the default concurrency value,
        // returned as a single action.
        StateUpdateAction<TState> updateAction = StateUpdate.Create<TState>(update, default(StateUpdateConcurrency));
        return new EffectResult(updateAction);
    }
    private EffectResult Dispatch(object action)
    {
        return new EffectResult(action);
    }
    private EffectResult Dispatch(object[] actions)
    {
        return new EffectResult(actions);
    }
}
