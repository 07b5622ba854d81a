using System;
using System.Threading.Tasks;


internal class gh_eval_bhi<TState> where TState : class, new()
{
    public gh_eval_bhl<TState> On<TAction>(Func<TState, TAction, EffectDispatchContext, EffectResult> handler)
    {
        return new gh_eval_bhl<TState>(typeof(TAction), (TState state, EffectDispatchContext context) =>
        {
            return handler(state, (TAction)context.eval_b.eval_a, context);
        });
    }
    public gh_eval_bhl<TState> OnAsync<TAction>(Func<TState, TAction, EffectDispatchContext, ValueTask<EffectResult>> handler)
    {
        return new gh_eval_bhl<TState>(typeof(TAction), (TState state, EffectDispatchContext context) =>
        {
            return handler(state, (TAction)context.eval_b.eval_a, context);
        });
    }
    private EffectResult NoEffect()
    {
        return null;
    }
    private EffectResult Update(Func<TState, TState> update)
    {
        gh_eval_bh8<TState> updateAction = StateUpdate.Create<TState>(update, default(gh_eval_bhv));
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
