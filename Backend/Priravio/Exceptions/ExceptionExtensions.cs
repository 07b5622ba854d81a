#nullable enable
using System;
using Microsoft.Extensions.Logging;
using System.Runtime.ExceptionServices;

namespace Priravio.Exceptions;

/// <summary>
///     Provides various overloads and functions to the <see cref="Exception"/> to continue
///     with control flow
/// </summary>
internal static class ExceptionExtensions
{
    /// <summary>
    ///     Rethrows exception, preserving stack trace
    /// </summary>
    /// <param name="exception">Exception</param>
    public static void Rethrow(this Exception exception)
    {
        // Capture then Throw keeps the original stack trace and appends this frame; a plain
        // rethrow of the variable would restart the trace here.
        ExceptionDispatchInfo.Capture(exception).Throw();
    }

    /// <summary>
    ///     Gets logging level of an exception
    /// </summary>
    /// <param name="exception">Exception</param>
    /// <param name="defaultLevel">Default logging level</param>
    /// <returns><see cref="LogLevel"/> for exception</returns>
    public static LogLevel GetLogLevel(this Exception exception, LogLevel defaultLevel = LogLevel.Error)
    {
        // Only a LogLevelException or a subclass supplies its own level. Inner exceptions are not
        // inspected, and a null exception yields defaultLevel.
        return (exception as LogLevelException)?.LogLevel ?? defaultLevel;
    }
}
