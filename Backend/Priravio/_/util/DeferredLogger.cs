/*
 * Acts as an ILogger before a real one exists. Each Log call becomes a closure that runs at once
 * against the target, or waits in a thread-safe queue while no target is set. The provider below
 * later reads that queue, sets the target and replays the queue; later calls go straight through.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace Priravio._.util;

internal class DeferredLogger : ILogger
{
    private static readonly Type DefaultCategoryType = typeof(DeferredLogger);
    private readonly ConcurrentQueue<Action<ILogger>> _queued = new();
    private Type _categoryType = DefaultCategoryType;
    private ILogger? _target;

    public Type SwapCategoryType(Type categoryType)
    {
        Type previous = _categoryType;
        _categoryType = categoryType;
        return previous;
    }

    public ConcurrentQueue<Action<ILogger>> GetQueue()
    {
        return _queued;
    }

    public void SetTarget(ILogger target)
    {
        _target = target;
    }

    private void Dispatch(Action<ILogger> action)
    {
        // Reading _target once into a local means the null check and the call use the same
        // reference even if SetTarget runs on another thread in between.
        var target = _target;
        if (target is not null)
        {
            action(target);
        }
        else
        {
            _queued.Enqueue(action);
        }
    }

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
        Func<TState, Exception?, string> formatter)
    {
        // The closure captures the generic state and formatter, so the real logger receives them
        // with their original types when the call is replayed.
        Dispatch(delegate(ILogger logger) { logger.Log(logLevel, eventId, state, exception, formatter); });
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return true;
    }

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull
    {
        return null;
    }
}
