using System.Collections.Generic;
using Priravio;

/// <summary>
/// Contributes reducers, effects and action handlers to a store.
/// </summary>
internal interface IStoreExtension<TState> where TState : class, new()
{
    IEnumerable<ReducerHandler<TState>> eval_p0(ReducerBuilder<TState> context);

    IEnumerable<MiddlewareHandler<TState>> eval_p1(MiddlewareBuilder<TState> context);

    IEnumerable<EffectHandler<TState>> eval_md(EffectBuilder<TState> context);
}
