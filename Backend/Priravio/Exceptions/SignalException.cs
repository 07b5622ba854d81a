#nullable enable
using Microsoft.Extensions.Logging;
using System;

namespace Priravio.Exceptions;

/// <summary>
///     Trigger object for Kafka adapters to trigger error, no logging or silent exits
/// </summary>
internal class SignalException
{
    /// <summary>
    ///     Exception wrapped by signal
    /// </summary>
    public Exception Exception { get; }
    
    /// <summary>
    ///     Log level of exception
    /// </summary>
    public LogLevel LogLevel { get; }
    
    /// <summary>
    ///     Whether exception needs to be rethrown
    /// </summary>
    public bool Rethrow { get; }

    /// <summary>
    ///     Initializes a signal exception
    /// </summary>
    /// <param name="exception">Exception to wrap</param>
    /// <param name="logLevel">Log level. Defaults to <see cref="LogLevel.Error"/> </param>
    /// <param name="rethrow">Whether to rethrow exception. Defaults to true</param>
    public SignalException(Exception exception, LogLevel? logLevel = null, bool rethrow = true)
    {
        Exception = exception.NotNull(nameof(exception));
        LogLevel = logLevel ?? exception.GetLogLevel();
        Rethrow = rethrow;
    }
}
