using System.Threading.Tasks;
using VeltaZa.eval;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The queue of the index writer host: its requests run one after another there.</summary>
internal class IndexQueue
{
    private readonly IndexWriterHost _host;

    public IndexQueue(IndexWriterHost host)
    {
        _host = host;
    }

    /// <summary>Flushes (letting merges run when asked) and commits; waits for it unless <paramref name="background"/>.</summary>
    public Task EnqueueAsync(IndexQueueRequest request, bool merge, bool background)
    {
        var run = _host.RunAsync(new IndexWriteRequest(request.Reason), new IndexWriteOptions { TriggerMerge = merge, ApplyAllDeletes = true, Commit = true });
        return background ? Task.CompletedTask : run;
    }
}
