using System;
using System.Collections.Generic;
using Priravio;
using Priravio.Redux;

/// <summary>
/// A state store: state and its version, handlers, subscriptions, selectors and state events.
/// </summary>
internal interface gh_eval_bhz<TState> where TState : class, new()
{
    void ac(TState state, gh_eval_bh3 mode = gh_eval_bh3.b);

    void eval_ad(gh_eval_bhp<TState> provider);

    void eval_ae(IEnumerable<gh_eval_bhj<TState>> handlers);

    void eval_af(IEnumerable<gh_eval_bgz<TState>> handlers);

    void eval_ag(IEnumerable<gh_eval_bhl<TState>> handlers);

    string eval_ah();

    TState eval_ap();

    int eval_aq();

    gh_eval_bil<TState> eval_ar();

    IDisposable eval_y(IDispatcher dispatcher);

    IDisposable eval_z<TAction>(Action<TAction, TState> callback);

    TResult eval_aa<TResult>(gh_eval_bhc<TState, TResult> selector);

    TResult eval_ab<TResult>(Func<TState, TResult> selector);

    void eval_ai(EventHandler<TState> handler);

    void eval_aj(EventHandler<TState> handler);

    void eval_ak(EventHandler<gh_eval_bih<TState>> handler);

    void eval_al(EventHandler<gh_eval_bih<TState>> handler);

    void eval_am(EventHandler<gh_eval_bih<TState>> handler);

    void eval_an(EventHandler<gh_eval_bih<TState>> handler);
}
