using System;
using System.Threading;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// The background task queue: each piece of work waits for the one queued before it.
/// </summary>
class BackgroundTaskQueue : IBackgroundTaskQueue
{
    private readonly SemaphoreSlim _turn = new(1, 1);

    public async Task<T> Enqueue<T>(Func<Task<T>> work)
    {
        await _turn.WaitAsync();
        try
        {
            return await work();
        }
        finally
        {
            _turn.Release();
        }
    }
}
