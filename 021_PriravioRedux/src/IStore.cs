using System;
using System.Collections.Generic;
using Priravio;
using Priravio.Redux;

/// <summary>
/// A state store: state and its version, handlers, subscriptions, selectors and state events.
/// </summary>
internal interface IStore<TState> where TState : class, new()
{
    void ac(TState state, StoreDispatchMode mode = StoreDispatchMode.b);

    void eval_ad(IStoreExtension<TState> provider);

    void eval_ae(IEnumerable<ReducerHandler<TState>> handlers);

    void eval_af(IEnumerable<EffectHandler<TState>> handlers);

    void eval_ag(IEnumerable<MiddlewareHandler<TState>> handlers);

    string eval_ah();

    TState eval_ap();

    int eval_aq();

    StateSnapshot<TState> eval_ar();

    IDisposable eval_y(IDispatcher dispatcher);

    IDisposable eval_z<TAction>(Action<TAction, TState> callback);

    TResult eval_aa<TResult>(IStateSelector<TState, TResult> selector);

    TResult eval_ab<TResult>(Func<TState, TResult> selector);

    void eval_ai(EventHandler<TState> handler);

    void eval_aj(EventHandler<TState> handler);

    void eval_ak(EventHandler<StateChange<TState>> handler);

    void eval_al(EventHandler<StateChange<TState>> handler);

    void eval_am(EventHandler<StateChange<TState>> handler);

    void eval_an(EventHandler<StateChange<TState>> handler);
}
