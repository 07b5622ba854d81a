using System;
using Priravio;

/// <summary>
/// Effects of a store: handlers of the actions dispatched to it (<see cref="a{TAction}"/>), given to the store at start as
/// its <see cref="gh_eval_bgy{TState}"/>.
/// </summary>
internal abstract class gh_eval_bg0<TState>(gh_eval_bhz<TState> store) : Effects<TState>(store) where TState : class, new()
{
    protected static gh_eval_bgz<TState> a<TAction>(Action<TAction> handler) where TAction : class => On(handler);
}
