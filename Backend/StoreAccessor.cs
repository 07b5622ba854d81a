/*
 * Lets callers update or dispatch to a synchronous store without passing a scope, because each
 * method forwards to the store along with the inherited scope value. The Update overloads take a
 * function from old state to new state, optionally with a payload, and a concurrency mode that
 * defaults to a. The Dispatch overloads send an action with an optional cancellation token. Every
 * method returns the state the store gives back.
 */
using System;
using System.Threading;
using Priravio.Redux;

internal class StoreAccessor<TState> : StoreAccessorBase<TState> where TState : class, new() {
    private readonly ISyncStore<TState> innerStore;

    protected ISyncStore<TState> InnerStore => innerStore;

    public StoreAccessor(ISyncStore<TState> store, IDispatcher sender) : base(store, sender) {
        innerStore = store;
    }

    public TState Update(Func<TState, TState> update, StateUpdateConcurrency mode = StateUpdateConcurrency.a) {
        return innerStore.Dispatch(update, scope, mode);
    }

    public TState Update<TPayload>(TPayload payload, Func<TState, TState> update, StateUpdateConcurrency mode = StateUpdateConcurrency.a) {
        return innerStore.Dispatch<TPayload>(payload, update, scope, mode);
    }

    /// <summary>
    /// Unlike the overload above, this one hands the payload to the update function as an argument
    /// instead of leaving it to be captured.
    /// </summary>
    public TState Update<TPayload>(TPayload payload, Func<TState, TPayload, TState> update, StateUpdateConcurrency mode = StateUpdateConcurrency.a) {
        return innerStore.Dispatch<TPayload>(payload, update, scope, mode);
    }

    public TState Dispatch(object action, CancellationToken cancellationToken = default) {
        return innerStore.Dispatch(action, scope, cancellationToken);
    }

    public TState Dispatch<TAction>(TAction action, CancellationToken cancellationToken = default) {
        return innerStore.Dispatch<TAction>(action, scope, cancellationToken);
    }
}
