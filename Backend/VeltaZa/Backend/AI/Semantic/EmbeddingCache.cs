using Microsoft.Extensions.Caching.Memory;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// In-process cache for float[] embedding vectors.
///
/// Lookups consult an optional preloaded dictionary first. Keys shorter than
/// 20 characters are additionally kept in an IMemoryCache with:
///   - Bounded size (1 000 entries)
///   - Sliding expiration (1 hr) — entries survive repeated hits but
///     are reclaimed after an hour of inactivity
///   - Per-entry size of 1 unit — size limit is in entry count, not bytes
/// </summary>
internal class EmbeddingCache
{
    private readonly MemoryCache _cache = new(new MemoryCacheOptions { SizeLimit = 1_000 });

    private static readonly MemoryCacheEntryOptions _entryOptions = new MemoryCacheEntryOptions()
        .SetSlidingExpiration(TimeSpan.FromHours(1))
        .SetSize(1);

    private Dictionary<string, float[]>? _cachedDictionary;

    public bool IsCacheable(string text) => text.Length < 20;

    public CachedVector? TryGet(string key)
    {
        if (_cachedDictionary != null && _cachedDictionary.TryGetValue(key, out var content))
            return new CachedVector(content);

        if (!IsCacheable(key))
            return null;

        var span = key.AsSpan();
        return _cache.TryGetValue<CachedVector>(span, out var vector) ? vector : null;
    }

    public void Set(string key, TextEmbedding output) =>
        Set(key, output.Vector);

    public void Set(string key, float[] vector)
    {
        if (!IsCacheable(key))
            return;

        if (_cachedDictionary != null && _cachedDictionary.ContainsKey(key))
            return;

        _cache.Set<CachedVector>(key, new CachedVector(vector), _entryOptions);
    }

    public void SetDictionary(Dictionary<string, float[]> cachedDictionary) =>
        _cachedDictionary = cachedDictionary;

    public class CachedVector
    {
        public CachedVector(float[] x) =>
            Content = x;

        public float[] Content { get; set; }
    }
}

internal class DefaultEmbeddingCache : EmbeddingCache
{
}

internal class EmbeddingCacheOnnx : EmbeddingCache
{
    public static readonly EmbeddingCacheOnnx Instance = new EmbeddingCacheOnnx();  // singleton
}
