using System.Collections.Generic;

namespace Priravio.Redux;

internal interface IEffectProvider<T> where T : class, new()
{
	IEnumerable<gh_eval_bgz<T>> GetEffects();
}

internal interface IMiddlewareProvider<T> where T : class, new()
{
	IEnumerable<gh_eval_bhl<T>> GetMiddlewares();
}

internal interface IReducerProvider<T> where T : class
{
	IEnumerable<gh_eval_bhj<T>> GetReducers();
}

internal interface IStoreFeature<T> where T : class, new()
{
	IEnumerable<gh_eval_bhj<T>> CreateReducers( gh_eval_bib<T> context );

	IEnumerable<gh_eval_bhl<T>> CreateMiddlewares( gh_eval_bhi<T> context );

	IEnumerable<gh_eval_bgz<T>> CreateEffects( gh_eval_bh2<T> context );
}
