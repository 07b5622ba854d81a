using System;
using System.Threading.Tasks;


internal class EffectBuilder<TState> where TState : class, new()
{
    public Effect<TState> On<TAction>(Func<TState, TAction, gh_eval_bhn, EffectResult> handler)
    {
        return new Effect<TState>(typeof(TAction), (TState state, gh_eval_bhn context) =>
        {
            return handler(state, (TAction)context.eval_b.eval_a, context);
        });
    }
    public Effect<TState> OnAsync<TAction>(Func<TState, TAction, gh_eval_bhn, ValueTask<EffectResult>> handler)
    {
        return new Effect<TState>(typeof(TAction), (TState state, gh_eval_bhn context) =>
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
        gh_eval_bh8<TState> updateAction = gh_eval_bia.eval_b<TState>(update, default(gh_eval_bhv));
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
