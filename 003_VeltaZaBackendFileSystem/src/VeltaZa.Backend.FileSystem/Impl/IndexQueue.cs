using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The queue of the index writer host: its requests run one after another there.</summary>
internal class IndexQueue
{
    private readonly gh_eval_pa _host;

    public IndexQueue(gh_eval_pa host)
    {
        _host = host;
    }

    /// <summary>Flushes (letting merges run when asked) and commits; waits for it unless <paramref name="background"/>.</summary>
    public Task EnqueueAsync(IndexQueueRequest request, bool merge, bool background)
    {
        var run = _host.RunAsync(new gh_eval_pd(request.Reason), new gh_eval_pc { eval_a = merge, eval_b = true, eval_e = true });
        return background ? Task.CompletedTask : run;
    }
}
