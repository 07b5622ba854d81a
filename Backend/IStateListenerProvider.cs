using System.Collections.Generic;
using Priravio;

/// <summary>
/// Provides the state listeners of a store.
/// </summary>
internal interface IStateListenerProvider<TState> where TState : class, new()
{
    IEnumerable<MiddlewareHandler<TState>> GetMiddlewares();
}
