using System.Collections.Generic;

namespace Priravio.Redux;

internal interface IEffectProvider<T> where T : class, new()
{
	IEnumerable<IEffect<T>> GetEffects();
}

internal interface IMiddlewareProvider<T> where T : class, new()
{
	IEnumerable<IMiddleware<T>> GetMiddlewares();
}

internal interface IReducerProvider<T> where T : class
{
	IEnumerable<IReducer<T>> GetReducers();
}

internal interface IStoreFeature<T> where T : class, new()
{
	IEnumerable<IReducer<T>> CreateReducers( ReducerContext<T> context );

	IEnumerable<IMiddleware<T>> CreateMiddlewares( MiddlewareContext<T> context );

	IEnumerable<IEffect<T>> CreateEffects( EffectContext<T> context );
}
