/*
 * Declares the contracts for a Redux-style store over a state type T: a read-only view exposing
 * the state, an integer revision and snapshots, typed message subscription, an accessor that
 * registers reducers, effects, middlewares and features, selects values, batches updates and
 * raises change events, and two store variants that add action dispatch and state modification,
 * one returning tasks and one returning the resulting state directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Redux;

internal interface IStateView<T>
{
	T State { get; }

	int Revision { get; }

	StateSnapshot<T> CreateSnapshot();
}

internal interface IMessageSubscriber : IDisposable
{
	IDisposable Subscribe<TMessage>( Action<TMessage> handler );
}

/// <summary>
/// T must be a reference type with a public parameterless constructor, a constraint shared by both
/// store variants below.
/// </summary>
internal interface IStateAccessor<T> : IMessageSubscriber, IStateView<T> where T : class, new()
{
	IDisposable Batch { get; }

	/// <summary>
	/// Unlike the Batch property, this overload takes DispatchOptions; both return an IDisposable.
	/// </summary>
	IDisposable BeginBatch( DispatchOptions options );

	/// <summary>
	/// Receives the message together with a T value, alongside the message-only Subscribe inherited
	/// from IMessageSubscriber.
	/// </summary>
	IDisposable Subscribe<TMessage>( Action<TMessage, T> handler );

	TResult Select<TResult>( ISelector<T, TResult> selector );

	TResult Select<TResult>( Func<T, TResult> selector );

	/// <summary>
	/// Defaults to NotifyMode.Notify, so a caller must pass another NotifyMode explicitly to change
	/// that.
	/// </summary>
	void SetState( T state, NotifyMode mode = NotifyMode.Notify );

	void AddFeature( IStoreFeature<T> feature );

	void AddReducers( IEnumerable<ReducerHandler<T>> reducers );

	void AddEffects( IEnumerable<EffectHandler<T>> effects );

	void AddMiddlewares( IEnumerable<MiddlewareHandler<T>> middlewares );

	string Name { get; }

	/// <summary>
	/// StateChanging and StateCommitted carry a StateChange&lt;T&gt;, while StateChanged carries
	/// only T.
	/// </summary>
	event EventHandler<T> StateChanged;

	event EventHandler<StateChange<T>> StateChanging;

	event EventHandler<StateChange<T>> StateCommitted;
}

internal interface IAsyncStateStore<T> : IStateAccessor<T> where T : class, new()
{
	Task<T> DispatchAsync( object action, CancellationToken cancellationToken = default );

	Task<T> PublishAsync( object action, DispatchOptions? options = null, CancellationToken cancellationToken = default );

	Task<T> PublishAsync<TAction>( TAction action, DispatchOptions? options = null, CancellationToken cancellationToken = default );

	/// <summary>
	/// Every ModifyAsync overload defaults to DispatchMode.Queued; TTrigger overloads take a
	/// trigger value beside the modification, and TProps overloads pass the props into the
	/// modification delegate.
	/// </summary>
	Task<T> ModifyAsync( Func<T, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	Task<T> ModifyAsync<TTrigger>( TTrigger trigger, Func<T, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	Task<T> ModifyAsync<TProps>( TProps props, Func<T, TProps, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	/// <summary>
	/// These overloads accept an asynchronous modification that returns Task&lt;T&gt; instead of T.
	/// </summary>
	Task<T> ModifyAsync( Func<T, Task<T>> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	Task<T> ModifyAsync<TTrigger>( TTrigger trigger, Func<T, Task<T>> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	Task<T> ModifyAsync<TProps>( TProps props, Func<T, TProps, Task<T>> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );
}

internal interface ISyncStateStore<T> : IStateAccessor<T> where T : class, new()
{
	/// <summary>
	/// Each call returns T directly instead of Task&lt;T&gt;, and Modify has no overloads taking a
	/// Task-returning modification.
	/// </summary>
	T Dispatch( object action, CancellationToken cancellationToken = default );

	T Publish<TAction>( TAction action, DispatchOptions? options = null, CancellationToken cancellationToken = default );

	T Publish( object action, DispatchOptions? options = null, CancellationToken cancellationToken = default );

	T Modify( Func<T, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	T Modify<TTrigger>( TTrigger trigger, Func<T, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );

	T Modify<TProps>( TProps props, Func<T, TProps, T> modification, DispatchOptions? options = null, DispatchMode mode = DispatchMode.Queued );
}
