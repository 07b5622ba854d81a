/*
 * Runs a source's external file-processing handlers one at a time in ascending HandlerOrder.
 * Create builds the handlers from registrations, and the constructor sorts them once into a fixed
 * array that every later call reads. PrepareAsync and FlushDeferredAsync each await every handler
 * in sequence, time each call, and pass the elapsed milliseconds to Log. Log picks warning or
 * information level from that time. Dispose releases the handlers that are disposable.
 */
using Microsoft.Extensions.Logging;

namespace VeltaZa.FileSystem.Contracts;

internal class ExternalHandlerManager<TContent, TDeferredItem> : IDisposable
    where TContent : class, IFileResolveResult
{
    /// <summary>
    /// In milliseconds, so 100000 is 100 seconds. A call taking at least this long is logged as a
    /// warning.
    /// </summary>
    private const int SlowHandlerThresholdMs = 100000;

    private readonly IExternalFileProcessingLifecycle<TContent, TDeferredItem>[] _orderedHandlers;
    private readonly ILogger? _logger;

    public ExternalHandlerManager(
        IExternalFileProcessingLifecycle<TContent, TDeferredItem>[] orderedHandlers,
        ILogger? logger = null)
    {
        // LINQ OrderBy is stable, so handlers with equal HandlerOrder keep the order in which they
        // were passed in.
        _orderedHandlers = orderedHandlers.OrderBy(x => x.HandlerOrder).ToArray();
        _logger = logger;
    }

    public static ExternalHandlerManager<TContent, TDeferredItem> Create(
        FileSystemSourceDescriptor source,
        ExternalFileProcessingLifecycleRegistration<TContent>[] registrations,
        ILogger? logger = null,
        ExternalHandlerSelection? selection = null)
    {
        // A null or empty registration array gives a manager with no handlers. Its phases then do
        // nothing, and flushing returns an empty list.
        if (registrations is null || registrations.Length == 0)
        {
            return new ExternalHandlerManager<TContent, TDeferredItem>([], logger);
        }

        // A registration may yield no handler for this source and selection. Those nulls are
        // filtered out before the cast, so the array never holds null entries.
        var handlers = registrations
            .Select(registration => registration.CreateHandler<TDeferredItem>(source, selection))
            .Where(handler => handler is not null)
            .Cast<IExternalFileProcessingLifecycle<TContent, TDeferredItem>>()
            .ToArray();

        if (ExternalHandlerConsole.IsEnabled(logger) && logger is not null)
        {
            logger.LogInformation(
                "External handler manager created for source {SourceId} with handlers {Handlers}",
                source.Id,
                handlers.Length == 0
                    ? "<none>"
                    : string.Join(", ", handlers.OrderBy(x => x.HandlerOrder).Select(x => $"{x.HandlerOrder}:{x.HandlerName}")));
        }

        return new ExternalHandlerManager<TContent, TDeferredItem>(handlers, logger);
    }

    public Task PrepareAsync(ExternalFileProcessingLifecycleContext<TContent, TDeferredItem> context)
        => PrepareHandlersAsync(context);

    private async Task PrepareHandlersAsync(ExternalFileProcessingLifecycleContext<TContent, TDeferredItem> context)
    {
        // Each handler is awaited before the next starts. If one throws, the exception propagates
        // and the later handlers are not prepared.
        for (var index = 0; index < _orderedHandlers.Length; index++)
        {
            var handler = _orderedHandlers[index];
            var stopwatch = System.Diagnostics.Stopwatch.GetTimestamp();
            await handler.PrepareAsync(context);
            var elapsedMs = (long)System.Diagnostics.Stopwatch.GetElapsedTime(stopwatch).TotalMilliseconds;
            Log("prepare", handler, context.BatchIndex, context.Items.Count, elapsedMs);
        }
    }

    public async Task<IReadOnlyList<ExternalFileProcessingLifecycleFlushResult<TContent, TDeferredItem>>> FlushDeferredAsync(
        ExternalFileProcessingLifecycleFlushContext<TContent, TDeferredItem> context)
    {
        var results = new List<ExternalFileProcessingLifecycleFlushResult<TContent, TDeferredItem>>();

        for (var index = 0; index < _orderedHandlers.Length; index++)
        {
            var handler = _orderedHandlers[index];
            var stopwatch = System.Diagnostics.Stopwatch.GetTimestamp();
            var result = await handler.FlushDeferredAsync(context);
            var elapsedMs = (long)System.Diagnostics.Stopwatch.GetElapsedTime(stopwatch).TotalMilliseconds;
            Log(
                "flush",
                handler,
                context.LifecycleContext.BatchIndex,
                context.LifecycleContext.Items.Count,
                elapsedMs,
                result is not null);

            // Handlers with nothing deferred return null and are left out. The returned list
            // therefore follows handler order and can be shorter than the handler count.
            if (result is not null)
            {
                results.Add(result);
            }
        }

        return results;
    }

    private void Log(
        string phase,
        IExternalFileProcessingLifecycle<TContent, TDeferredItem> handler,
        int batchIndex,
        int itemCount,
        long elapsedMs,
        bool? hasDeferred = null)
    {
        // ExternalHandlerConsole.ShouldLog decides whether this call is logged at all. The
        // threshold below only chooses the level.
        if (!ExternalHandlerConsole.ShouldLog(elapsedMs, SlowHandlerThresholdMs, _logger))
        {
            return;
        }

        var elapsedSeconds = ExternalHandlerConsole.ToSeconds(elapsedMs);
        var message = "External handler {Phase} {Handler} order {Order} batch {BatchIndex} itemCount {ItemCount} elapsed {ElapsedSeconds:0.0}s";

        // At 100000 ms or more the entry is a warning, and at 99999 ms it is information. Either
        // way the time is shown in seconds with one decimal.
        if (elapsedMs >= SlowHandlerThresholdMs)
        {
            // Prepare passes no hasDeferred value, so its message has no suffix. Flush always
            // passes a value, so its message ends with hasDeferred.
            if (hasDeferred is not null)
            {
                _logger?.LogWarning(
                    message + " hasDeferred {HasDeferred}",
                    phase,
                    handler.HandlerName,
                    handler.HandlerOrder,
                    batchIndex,
                    itemCount,
                    elapsedSeconds,
                    hasDeferred.Value);
                return;
            }

            _logger?.LogWarning(
                message,
                phase,
                handler.HandlerName,
                handler.HandlerOrder,
                batchIndex,
                itemCount,
                elapsedSeconds);
        }
        else if (hasDeferred is not null)
        {
            _logger?.LogInformation(
                message + " hasDeferred {HasDeferred}",
                phase,
                handler.HandlerName,
                handler.HandlerOrder,
                batchIndex,
                itemCount,
                elapsedSeconds,
                hasDeferred.Value);
        }
        else
        {
            _logger?.LogInformation(
                message,
                phase,
                handler.HandlerName,
                handler.HandlerOrder,
                batchIndex,
                itemCount,
                elapsedSeconds);
        }
    }

    public void Dispose()
    {
        for (var index = 0; index < _orderedHandlers.Length; index++)
        {
            // Only handlers that implement IDisposable are disposed. If one Dispose throws, the
            // handlers after it are not disposed.
            if (_orderedHandlers[index] is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }
}
