/*
 * Base for extensions bound to one async store. The three virtual builders return null, so a
 * feature adds no reducers, middlewares or effects unless a subclass overrides them. Connect pairs
 * another store with the bound one.
 */
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using PelreTor.Redux;
using Priravio;
using Priravio.Redux;

namespace LCU.State.API.Priravio
{
	internal class StoreFeature<T> : IStoreExtension<T> where T : class, new()
	{
		public StoreFeature(IAsyncStore<T> store)
		{
			this.store = store;
		}

		/// <summary>
		/// Returns null, not an empty sequence, when not overridden.
		/// </summary>
		public virtual IEnumerable<ReducerHandler<T>> GetReducers(ReducerBuilder<T> context)
		{
			return null;
		}

		public virtual IEnumerable<MiddlewareHandler<T>> GetMiddlewares(MiddlewareBuilder<T> context)
		{
			return null;
		}

		public virtual IEnumerable<EffectHandler<T>> GetEffects(EffectBuilder<T> context)
		{
			return null;
		}

		/// <summary>
		/// A new connection is built on each call; none is cached.
		/// </summary>
		public StoreConnection<TOther, T> Connect<TOther>(AsyncStore<TOther> feature) where TOther : class, new()
		{
			return new StoreConnection<TOther, T>(feature, this.store);
		}

		protected readonly IAsyncStore<T> store;
	}
}
