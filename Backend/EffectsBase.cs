using System;
using Priravio;

/// <summary>
/// Effects of a store: handlers of the actions dispatched to it (<see cref="a{TAction}"/>), given to the store at start as
/// its <see cref="IEffectHandlerProvider{TState}"/>.
/// </summary>
internal abstract class EffectsBase<TState>(IStore<TState> store) : Effects<TState>(store) where TState : class, new()
{
    protected static EffectHandler<TState> a<TAction>(Action<TAction> handler) where TAction : class => On(handler);
}
