/*
 * Gives a read-and-subscribe view over a store by forwarding each call to the wrapped source. The
 * scope dispatcher is used only by the parameterless Subscribe and is kept for subclasses. Event
 * accessors register handlers on the source itself.
 */
using System;
using System.Runtime.CompilerServices;
using Priravio.Redux;

namespace LCU.State.API.Priravio
{
	internal class StoreAccessorBase<T> : IStoreView<T>, IStateReader<T> where T : class, new()
	{
		public StoreAccessorBase(IStore<T> source, IDispatcher scope)
		{
			this.source = source;
			this.scope = scope;
		}

		/// <summary>
		/// Writes the state straight to the source without the scope; the default mode is
		/// StoreDispatchMode.b.
		/// </summary>
		public void SetState(T state, StoreDispatchMode mode = StoreDispatchMode.b)
		{
			this.source.SetState(state, mode);
		}

		public int Version
		{
			get { return this.source.GetVersion(); }
		}

		public StateSnapshot<T> GetSnapshot()
		{
			return this.source.GetSnapshot();
		}

		public IDisposable Subscribe()
		{
			return this.source.eval_y(this.scope);
		}

		/// <summary>
		/// Casts the source to IActionObservable, so a source that does not implement it throws
		/// InvalidCastException here.
		/// </summary>
		public IDisposable Subscribe<TAction>(Action<TAction> handler)
		{
			return ((IActionObservable)this.source).eval_ao<TAction>(handler);
		}

		/// <summary>
		/// This overload's handler also receives the state and goes through eval_z with no cast.
		/// </summary>
		public IDisposable Subscribe<TAction>(Action<TAction, T> handler)
		{
			return this.source.eval_z<TAction>(handler);
		}

		public TResult Select<TResult>(IStateSelector<T, TResult> selector)
		{
			return this.source.Select<TResult>(selector);
		}

		public TResult Select<TResult>(Func<T, TResult> selector)
		{
			return this.source.Select<TResult>(selector);
		}

		public string Name
		{
			get { return this.source.GetName(); }
		}

		public T GetState()
		{
			return this.source.GetState();
		}

		/// <summary>
		/// No handler list is kept here, so accessors over one source share the same subscribers.
		/// </summary>
		public event EventHandler<T> StateChanged
		{
			add { this.source.AddStateChangedHandler(value); }
			remove { this.source.RemoveStateChangedHandler(value); }
		}

		public event EventHandler<StateChange<T>> BeforeChange
		{
			add { this.source.AddBeforeChangeHandler(value); }
			remove { this.source.RemoveBeforeChangeHandler(value); }
		}

		public event EventHandler<StateChange<T>> AfterChange
		{
			add { this.source.AddAfterChangeHandler(value); }
			remove { this.source.RemoveAfterChangeHandler(value); }
		}

		protected readonly IDispatcher scope;

		private readonly IStore<T> source;
	}
}
