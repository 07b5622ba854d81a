/*
 * Pairs a synchronous store with an asynchronous one, so each effect builder it starts receives
 * both stores.
 */
using Priravio;

namespace PelreTor.Redux;

internal class StoreConnection<TFirst, TSecond> where TFirst : class, new() where TSecond : class, new()
{
    private readonly IStore<TFirst> _firstPart;

    private readonly IAsyncStore<TSecond> _secondPart;

    public StoreConnection(IStore<TFirst> firstPart, IAsyncStore<TSecond> secondPart)
    {
        _firstPart = firstPart;
        _secondPart = secondPart;
    }

    /// <summary>
    /// Each call makes a new builder, and the caller picks TThird freely.
    /// </summary>
    public ConnectedEffectBuilder<TFirst, TSecond, TThird> a<TThird>(ActionType source)
    {
        return new ConnectedEffectBuilder<TFirst, TSecond, TThird>(_firstPart, _secondPart, source);
    }
}
