using System;
using System.Collections.Generic;
using Priravio;
using Priravio.Redux;

/// <summary>
/// A state store: state and its version, handlers, subscriptions, selectors and state events.
/// </summary>
internal interface IStore<TState> where TState : class, new()
{
    void SetState(TState state, StoreDispatchMode mode = StoreDispatchMode.b);

    void AddExtension(IStoreExtension<TState> provider);

    void AddReducers(IEnumerable<ReducerHandler<TState>> handlers);

    void AddEffects(IEnumerable<EffectHandler<TState>> handlers);

    void AddMiddlewares(IEnumerable<MiddlewareHandler<TState>> handlers);

    string GetName();

    TState GetState();

    int GetVersion();

    StateSnapshot<TState> GetSnapshot();

    IDisposable eval_y(IDispatcher dispatcher);

    IDisposable eval_z<TAction>(Action<TAction, TState> callback);

    TResult Select<TResult>(IStateSelector<TState, TResult> selector);

    TResult Select<TResult>(Func<TState, TResult> selector);

    void AddStateChangedHandler(EventHandler<TState> handler);

    void RemoveStateChangedHandler(EventHandler<TState> handler);

    void AddBeforeChangeHandler(EventHandler<StateChange<TState>> handler);

    void RemoveBeforeChangeHandler(EventHandler<StateChange<TState>> handler);

    void AddAfterChangeHandler(EventHandler<StateChange<TState>> handler);

    void RemoveAfterChangeHandler(EventHandler<StateChange<TState>> handler);
}
