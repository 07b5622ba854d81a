namespace VeltaZa.Backend.Startup.Runtime;

/// <summary>
/// How busy the thread pool is: its threads, the work waiting for a thread, and whether the pool is starved (work waits while all
/// the threads it starts without delay are busy, so it adds threads only slowly).
/// </summary>
public class RuntimeThreadPressureStatistic
{
    public int ThreadPoolThreadCount { get; init; }

    public long PendingWorkItemCount { get; init; }

    public long CompletedWorkItemCount { get; init; }

    public int MinWorkerThreads { get; init; }

    public int MaxWorkerThreads { get; init; }

    public int BusyWorkerThreads { get; init; }

    public int MinCompletionPortThreads { get; init; }

    public int MaxCompletionPortThreads { get; init; }

    public int BusyCompletionPortThreads { get; init; }

    public int ProcessThreadCount { get; init; }

    public long LockContentionCount { get; init; }

    public bool IsStarving { get; init; }
}
