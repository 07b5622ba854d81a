/*
 * Writes a batch of buffered item/change pairs through the database session, then detaches each
 * pair from the session and empties the list so the caller can refill it; the worker is started
 * through RunWorkerAsync.
 */
using Assertion = Priravio.Diagnostics.Assertion;
using IDisposable = System.IDisposable;
using Task = System.Threading.Tasks.Task;

namespace VeltaZa.Backend.FileSystem.Entity;

internal partial class FileSystemChangeDomainService : IDisposable
{
    private async Task FlushBufferAsync(IList<(DbFileSystemItem, DbFileSystemChange)> subItemBuffer)
    {
        // Flushing comes before eviction so the buffered pairs' pending changes are saved before
        // the session stops tracking them.
        await _dbSession.FlushAsync();

        for (var i = 0; i < subItemBuffer.Count; i++)
        {
            _dbSession.Evict(subItemBuffer[i].Item1);
            _dbSession.Evict(subItemBuffer[i].Item2);
            // The checks confirm that eviction detached each pair.
            Assertion.Assert(!_dbSession.Contains(subItemBuffer[i].Item1));
            Assertion.Assert(!_dbSession.Contains(subItemBuffer[i].Item2));
        }

        Throttle(5000);
        subItemBuffer.Clear();
    }

    private async Task RunWorkerAsync()
    {
        await _worker.RunAsync();
    }
}
