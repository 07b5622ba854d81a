/*
 * Declares provider contracts that yield reducer, middleware and effect handlers for a state type
 * T, plus a feature contract that builds all three from matching builder contexts.
 */
using System.Collections.Generic;

namespace Priravio.Redux;

internal interface IEffectProvider<T> where T : class, new()
{
	IEnumerable<EffectHandler<T>> GetEffects();
}

internal interface IMiddlewareProvider<T> where T : class, new()
{
	IEnumerable<MiddlewareHandler<T>> GetMiddlewares();
}

/// <summary>
/// Requires T only to be a reference type, without the new() constraint the other providers carry.
/// </summary>
internal interface IReducerProvider<T> where T : class
{
	IEnumerable<ReducerHandler<T>> GetReducers();
}

internal interface IStoreFeature<T> where T : class, new()
{
	IEnumerable<ReducerHandler<T>> CreateReducers( ReducerBuilder<T> context );

	IEnumerable<MiddlewareHandler<T>> CreateMiddlewares( MiddlewareBuilder<T> context );

	IEnumerable<EffectHandler<T>> CreateEffects( EffectBuilder<T> context );
}
