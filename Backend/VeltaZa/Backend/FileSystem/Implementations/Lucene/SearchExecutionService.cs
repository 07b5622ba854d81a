using VeltaZa.Backend.FileSystem.Contracts.Models;
using VeltaZa.Backend.Search.Contracts.Models;
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.FileSystem.Implementations.Lucene;

/// <summary>
/// Wraps one VolumeCatalog. SearchAsync and Execute both run the same Search and differ only in
/// which thread does the work.
/// </summary>
internal class SearchExecutionService(VolumeCatalog volumeCatalog)
    : IDisposable
{
    private readonly VolumeCatalog _volumeCatalog = volumeCatalog;
    private bool _disposed;

    /// <summary>
    /// Runs the search on a worker thread.
    /// </summary>
    /// <param name="input">Input.</param>
    public Task<PaginatedResult<SearchResult<FileEntry>>> SearchAsync(
        FileSearchInput input)
    {
        // Task.Run queues Search on the thread pool, so an exception from it shows up when the
        // returned task is awaited, not here.
        return Task.Run(() => Search(input));
    }

    /// <summary>
    /// Runs the search on the calling thread.
    /// </summary>
    /// <param name="input">Input.</param>
    public PaginatedResult<SearchResult<FileEntry>> Execute(
        FileSearchInput input)
    {
        return Search(input);
    }

    private PaginatedResult<SearchResult<FileEntry>> Search(
        FileSearchInput input)
    {
        return null;
    }

    public static string GetModeString()
    {
        return "Change_Fast";
    }

    /// <inheritdoc />
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Dispose pattern for subclasses.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // Only the explicit Dispose path (disposing true) sets the flag. A finalizer-style call
        // leaves the instance unchanged.
        if (!disposing) return;
        if (_disposed) return;
        if (Volatile.Read(ref _disposed)) return;
        Volatile.Write(ref _disposed, true);
    }
}
