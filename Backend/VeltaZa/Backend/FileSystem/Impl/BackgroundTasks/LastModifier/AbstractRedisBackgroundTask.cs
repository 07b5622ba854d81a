using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// A background task that keeps its result in a state store: each change goes to the store through the background task queue.
/// </summary>
abstract class AbstractRedisBackgroundTask<T> where T : class
{
    private readonly IReduxStore<T> _store;
    private readonly IBackgroundTaskQueue _queue;

    protected AbstractRedisBackgroundTask(IReduxStore<T> store, IBackgroundTaskQueue queue)
    {
        _store = store;
        _queue = queue;
    }

    protected Task<T> DispatchAsync<TInput>(TInput input, Func<T, T> reduce, DispatchMode mode)
    {
        return _queue.Enqueue(() => Task.FromResult(_store.Dispatch(reduce)));
    }
}
