using System.Diagnostics;
using System.Threading;

namespace VeltaZa.Backend.Startup.Runtime;

/// <summary>
/// Reads the statistics of the running process from the runtime's thread pool and the process.
/// </summary>
internal class RuntimeStatisticsProvider : IRuntimeStatisticsProvider
{
    public RuntimeThreadPressureStatistic GetThreadPressureStatistic()
    {
        ThreadPool.GetMinThreads(out var minWorker, out var minCompletionPort);
        ThreadPool.GetMaxThreads(out var maxWorker, out var maxCompletionPort);
        ThreadPool.GetAvailableThreads(out var availableWorker, out var availableCompletionPort);
        using var process = Process.GetCurrentProcess();

        return Create(ThreadPool.ThreadCount, ThreadPool.PendingWorkItemCount, ThreadPool.CompletedWorkItemCount,
            minWorker, maxWorker, availableWorker, minCompletionPort, maxCompletionPort, availableCompletionPort,
            process.Threads.Count, Monitor.LockContentionCount);
    }

    internal static RuntimeThreadPressureStatistic Create(int threadCount, long pending, long completed,
        int minWorker, int maxWorker, int availableWorker, int minCompletionPort, int maxCompletionPort,
        int availableCompletionPort, int processThreadCount, long lockContentionCount)
    {
        var busyWorker = maxWorker - availableWorker;
        return new RuntimeThreadPressureStatistic
        {
            ThreadPoolThreadCount = threadCount,
            PendingWorkItemCount = pending,
            CompletedWorkItemCount = completed,
            MinWorkerThreads = minWorker,
            MaxWorkerThreads = maxWorker,
            BusyWorkerThreads = busyWorker,
            MinCompletionPortThreads = minCompletionPort,
            MaxCompletionPortThreads = maxCompletionPort,
            BusyCompletionPortThreads = maxCompletionPort - availableCompletionPort,
            ProcessThreadCount = processThreadCount,
            LockContentionCount = lockContentionCount,
            IsStarving = pending > 0 && busyWorker >= minWorker
        };
    }
}
