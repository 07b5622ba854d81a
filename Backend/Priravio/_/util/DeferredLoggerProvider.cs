/*
 * Hands out placeholder loggers until a real provider is supplied, then binds each placeholder to
 * a real logger and replays what it recorded. Before an inner provider exists, CreateLogger
 * records each new DeferredLogger with its category in a concurrent bag; afterwards it delegates
 * directly. SetInnerProvider and UseInnerProvider store the provider and call FlushPending. For
 * each recorded category, FlushPending creates a real logger, points the placeholder at it and
 * replays its queue in enqueue order. Dispose is passed on to the inner provider.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace Priravio._.util;

internal class DeferredLoggerProvider : ILoggerProvider
{
    private ILoggerProvider? _innerProvider;

    private readonly ConcurrentBag<(Type? CategoryType, string CategoryName, DeferredLogger Logger)> _pendingLoggers = new();

    public void SetInnerProvider(ILoggerProvider provider)
    {
        _innerProvider = provider;
        Interlocked.Exchange(ref _innerProvider, provider);

        FlushPending(provider);
    }

    public void UseInnerProvider(ILoggerProvider provider)
    {
        _innerProvider = provider;
        Interlocked.Exchange(ref _innerProvider, provider);

        FlushPending(provider);
    }

    private void FlushPending(ILoggerProvider provider)
    {
        var pending = _pendingLoggers;
        if (pending.IsEmpty == false)
        {
            // ToArray takes a snapshot, so placeholders added during the loop are not visited. The
            // bag is left as it is, so supplying another provider later rebinds every recorded
            // placeholder to that provider.
            var entries = pending.ToArray();
            int i = 0;
            while (i < entries.Length)
            {
                var entry = entries[i];
                {
                    // A recorded type takes precedence and its full name becomes the category.
                    // CreatePending is only called with a null type, so the category name is what
                    // gets used.
                    var logger = entry.CategoryType is not null
                            ? provider.CreateLogger(entry.CategoryType.FullName!)
                            : provider.CreateLogger(entry.CategoryName);
                    var queued = entry.Logger.GetQueue();
                    // The target is set before the queue is copied, so new calls go straight to
                    // the real logger instead of growing the queue.
                    entry.Logger.SetTarget(logger);
                    if (queued is not null && queued.Count > 0)
                        ReplayQueued(queued.ToArray(), logger);
                }
                ++i;
            }
        }
    }

    private static void ReplayQueued(Action<ILogger>[] actions, ILogger logger)
    {
        if (actions is not null && actions.Length > 0)
        {
            LoggerHelper.LogDebug(logger, $"async Log acquired,now start saving queued log (count:{actions.Length}" + ')', Array.Empty<object>());
            for (var i = 0; i < actions.Length; i++)
            {
                // Each replayed call is isolated: one that throws is logged as an error, and the
                // remaining calls still run.
                try
                {
                    actions[i](logger);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Error while save the queued log");
                }
            }
        }
    }

    public ILogger CreateLogger(string categoryName)
    {
        if (_innerProvider is not null)
            return _innerProvider!.CreateLogger(categoryName);
        return CreatePending(null, categoryName);
    }

    private DeferredLogger CreatePending(Type? categoryType, string categoryName)
    {
        DeferredLogger deferredLogger = new DeferredLogger();
        _pendingLoggers.Add((categoryType, categoryName, deferredLogger));
        return deferredLogger;
    }

    public void Dispose()
    {
        _innerProvider?.Dispose();
    }
}
