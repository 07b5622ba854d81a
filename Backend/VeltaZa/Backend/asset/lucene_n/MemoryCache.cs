using Microsoft.Extensions.Caching.Memory;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// In-memory cache with sliding and absolute expiration using Microsoft.Extensions.Caching.Memory
/// </summary>
internal class MemoryCache : IDisposable
{
    private bool disposed;

    internal IMemoryCache _cache = CreateCache();

    public IMemoryCache Cache => _cache;

    public readonly MemoryCacheEntryOptions SlidingWindowPolicy =
        new MemoryCacheEntryOptions().SetSlidingExpiration(TimeSpan.FromMinutes(3));

    public readonly MemoryCacheEntryOptions AbsoluteCachePolicy =
        new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(3));

    public readonly MemoryCacheEntryOptions AbsoluteEntryPolicy =
        new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(3));

    /// <summary>
    /// Creates a new MemoryCache instance
    /// </summary>
    private static Microsoft.Extensions.Caching.Memory.MemoryCache CreateCache()
    {
        return new Microsoft.Extensions.Caching.Memory.MemoryCache(new MemoryCacheOptions());
    }

    /// <summary>
    /// Clears all cached items
    /// </summary>
    public void Clear()
    {
        // Dispose old cache and create new one
        var oldCache = _cache;
        _cache = CreateCache();

        // Dispose old cache in background to avoid blocking
        Task.Delay(1000).ContinueWith(_ => oldCache.Dispose(), TaskScheduler.Default);
    }

    private void OnIndexUpdated<TSender>(TSender sender, IndexUpdatedEvent updatedEvent,
        EventHandlerContext handlerContext)
    {
        Clear();
    }

    /// <summary>
    /// Disposes resources
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (disposed)
            {
                return;
            }

            if (!Volatile.Read(ref disposed))
            {
                _cache?.Dispose();
                Volatile.Write(ref disposed, true);
            }
        }
    }
}
