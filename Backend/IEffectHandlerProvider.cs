using System.Collections.Generic;
using Priravio;

/// <summary>
/// Provides the action handlers of a store.
/// </summary>
internal interface IEffectHandlerProvider<TState> where TState : class, new()
{
    IEnumerable<EffectHandler<TState>> GetEffects();
}
