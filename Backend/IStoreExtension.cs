using System.Collections.Generic;
using Priravio;

/// <summary>
/// Contributes reducers, effects and action handlers to a store.
/// </summary>
internal interface IStoreExtension<TState> where TState : class, new()
{
    IEnumerable<ReducerHandler<TState>> GetReducers(ReducerBuilder<TState> context);

    IEnumerable<MiddlewareHandler<TState>> GetMiddlewares(MiddlewareBuilder<TState> context);

    IEnumerable<EffectHandler<TState>> GetEffects(EffectBuilder<TState> context);
}
