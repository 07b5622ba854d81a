using System.Collections.Concurrent;

namespace Priravio.AspNetCore.ModelBinding;

/// <summary>
/// A thread-safe cache that creates each value once from its key.
/// </summary>
internal sealed class ConcurrentCache<TKey, TValue> where TKey : notnull
{
    private readonly ConcurrentDictionary<TKey, TValue> values = new();

    public TValue GetOrAdd(TKey key, Func<TKey, TValue> factory)
        => values.GetOrAdd(key, factory);
}
