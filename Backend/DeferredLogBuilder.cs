/*
 * Hands out loggers before a real log buffer exists. Each request made before StartBuffer records
 * the type or category and returns a DeferredLog placeholder. Once a buffer is supplied, later
 * requests pass straight to it, and SaveLogs resolves a real logger for each recorded placeholder,
 * points the placeholder at it and then replays the calls it queued. Recorded entries are shared
 * across threads in a concurrent bag and are not removed after replay.
 */
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System;

internal class DeferredLogBuilder : ILogBuffer
{
    private ILogBuffer _wrappedLogBuffer;
    /// <summary>
    /// Entries stay after replay, so another StartBuffer call visits every earlier placeholder
    /// again with the new buffer.
    /// </summary>
    private readonly ConcurrentBag<LogMemento> _logMementos = new ConcurrentBag<LogMemento>();

    public void StartBuffer(ILogBuffer wrappedLogBuffer)
    {
        _wrappedLogBuffer = wrappedLogBuffer;
        Interlocked.Exchange(ref _wrappedLogBuffer, wrappedLogBuffer);
        SaveLogs(wrappedLogBuffer);
    }

    public void StartBufferAsync(ILogBuffer wrappedLogBuffer)
    {
        _wrappedLogBuffer = wrappedLogBuffer;
        Interlocked.Exchange(ref _wrappedLogBuffer, wrappedLogBuffer);
        SaveLogs(wrappedLogBuffer);
    }

    private void SaveLogs(ILogBuffer wrappedLogBuffer)
    {
        // Works on a snapshot, so entries added while the loop runs do not disturb it.
        var logMementos = _logMementos.ToArray();
        for (var i = 0; i < logMementos.Length; i++)
        {
            var logMemento = logMementos[i];
            ILogger logger;
            // A memento from GetLogger(string) has a null type and resolves by its category
            // instead.
            if (logMemento.LoggerType != null)
                logger = wrappedLogBuffer.GetLogger(logMemento.LoggerType);
            else
                logger = wrappedLogBuffer.GetLogger(logMemento.Category);
            // Redirects the placeholder to the real logger, then drains the calls it queued.
            logMemento.FuturLog.Target(logger);
            var futureLogs = logMemento.FuturLog.GetFuturLogs();
            if (futureLogs == null || futureLogs.Count == 0) continue;
            SaveLogs(futureLogs.ToArray(), logger);
        }
    }

    private static void SaveLogs(Action<ILogger>[] saveLogs,ILogger logger)
    {
        if (saveLogs == null || saveLogs.Length == 0) return;

        logger.Debug("async Log acquired,now start saving queued log (count:" + saveLogs.Length + ")");

        // Each queued call runs in its own try, so a failing entry is logged as an error on the
        // same logger and the rest still run.
        for (var i = 0; i < saveLogs.Length; i++)
            try
            {
                saveLogs[i].Invoke(logger);
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Error while save the queued log:{0}", e.Message), e);
            }
    }

    public Task FlushAsync()
    {
        return null;
    }

    public ILogger GetLogger(Type loggerType)
    {
        // The field stays null until StartBuffer or StartBufferAsync sets it; until then
        // placeholders are returned.
        if (_wrappedLogBuffer != null) return _wrappedLogBuffer.GetLogger(loggerType);

        return CreateFutureLog(loggerType, null);
    }

    public ILogger GetLogger<TLoggerType>()
    {
        if (_wrappedLogBuffer != null) return _wrappedLogBuffer.GetLogger<TLoggerType>();

        return CreateFutureLog(typeof(TLoggerType), null);
    }

    public ILogger GetLogger(string category)
    {
        if (_wrappedLogBuffer != null) return _wrappedLogBuffer.GetLogger(category);

        return CreateFutureLog(null, category);
    }

    private DeferredLog CreateFutureLog(Type loggerType, string category)
    {
        var log = new DeferredLog();
        _logMementos.Add(new LogMemento
        {
            LoggerType = loggerType,
            Category = category,
            FuturLog = log
        });
        return log;
    }

    private struct LogMemento
    {
        public Type LoggerType;
        public string Category;
        public DeferredLog FuturLog;
    }
}
