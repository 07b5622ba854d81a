namespace VeltaZa.FileSystem.Contracts;

/// <summary>The worker a resolve provider runs a file on.</summary>
internal sealed class ResolveWorkerContext
{
    public ResolveWorkerContext(int workerIndex)
    {
        Worker = new ResolveWorker(workerIndex);
    }

    public ResolveWorker Worker { get; }
}
