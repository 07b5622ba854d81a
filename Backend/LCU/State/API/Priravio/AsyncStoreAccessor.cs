/*
 * Wraps an async store so callers can update and dispatch against it, with every call carrying the
 * accessor's scope dispatcher. Each Update overload hands its reducer, optional payload and
 * concurrency mode to the matching UpdateAsync on the root. Dispatch goes to eval_p4 or eval_p3.
 * Reading, subscribing and events come from the base class, which is given the same root.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Priravio.Redux;

namespace LCU.State.API.Priravio
{
	internal class AsyncStoreAccessor<T> : StoreAccessorBase<T> where T : class, new()
	{
		/// <summary>
		/// Exposes the root under its async type for subclasses, since the base class holds it only
		/// as IStore&lt;T&gt;.
		/// </summary>
		protected IAsyncStore<T> Root
		{
			get { return this.root; }
		}

		public AsyncStoreAccessor(IAsyncStore<T> root, IDispatcher scope) : base(root, scope)
		{
			this.root = root;
		}

		/// <summary>
		/// Every Update overload passes this.scope, so changes made through one accessor go out
		/// under the scope given at construction; the default mode is StateUpdateConcurrency.a.
		/// </summary>
		public Task<T> Update(Func<T, T> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync(reducer, this.scope, mode);
		}

		public Task<T> Update(Func<T, Task<T>> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync(reducer, this.scope, mode);
		}

		public Task<T> Update<TPayload>(TPayload payload, Func<T, TPayload, T> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync<TPayload>(payload, reducer, this.scope, mode);
		}

		/// <summary>
		/// The reducer here does not take the payload, but the payload is still passed on to
		/// UpdateAsync.
		/// </summary>
		public Task<T> Update<TPayload>(TPayload payload, Func<T, T> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync<TPayload>(payload, reducer, this.scope, mode);
		}

		public Task<T> Update<TPayload>(TPayload payload, Func<T, Task<T>> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync<TPayload>(payload, reducer, this.scope, mode);
		}

		public Task<T> Update<TPayload>(TPayload payload, Func<T, TPayload, Task<T>> reducer, StateUpdateConcurrency mode = StateUpdateConcurrency.a)
		{
			return this.root.UpdateAsync<TPayload>(payload, reducer, this.scope, mode);
		}

		/// <summary>
		/// The untyped overload goes to eval_p4 and the generic one to eval_p3; both return the
		/// root's task unchanged.
		/// </summary>
		public Task<T> Dispatch(object action, CancellationToken cancellationToken = default(CancellationToken))
		{
			return this.root.eval_p4(action, this.scope, cancellationToken);
		}

		public Task<T> Dispatch<TAction>(TAction action, CancellationToken cancellationToken = default(CancellationToken))
		{
			return this.root.eval_p3<TAction>(action, this.scope, cancellationToken);
		}

		/// <summary>
		/// Kept apart from the base's source field so that async members can be called without a
		/// cast.
		/// </summary>
		private readonly IAsyncStore<T> root;
	}
}
