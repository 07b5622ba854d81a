/*
 * Sends each logger request to two providers and wraps both results in a CompositeLogger, so one
 * log call reaches both.
 */
using System;

namespace Priravio.Logging;

internal class LoggerFactoryConfigurator : LoggerProvider
{
    private LoggerProvider LoggerProvider { get; }
    private LoggerProvider NextLoggerProvider { get; }

    public LoggerFactoryConfigurator(LoggerProvider loggerProvider, LoggerProvider nextLoggerProvider)
    {
        LoggerProvider = loggerProvider;
        NextLoggerProvider = nextLoggerProvider;
    }

    /// <summary>
    /// Only the first provider is initialized here; NextLoggerProvider's InitializeAsync is not
    /// called.
    /// </summary>
    public System.Threading.Tasks.Task InitializeAsync() =>
        LoggerProvider.InitializeAsync();

    /// <summary>
    /// Each call builds a new CompositeLogger; nothing is cached.
    /// </summary>
    public ILogger GetLogger(Type loggerType) =>
        new CompositeLogger(LoggerProvider.GetLogger(loggerType), NextLoggerProvider.GetLogger(loggerType));

    public ILogger GetLogger<T>() =>
        new CompositeLogger(LoggerProvider.GetLogger<T>(), NextLoggerProvider.GetLogger<T>());

    public ILogger GetLogger(string loggerName) =>
        new CompositeLogger(LoggerProvider.GetLogger(loggerName), NextLoggerProvider.GetLogger(loggerName));
}
