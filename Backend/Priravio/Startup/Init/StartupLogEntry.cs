using Microsoft.Extensions.Logging;

namespace Priravio.Startup.Init;

/// <summary>
/// A single diagnostic message produced during startup, with its severity and optional exception.
/// </summary>
internal class StartupLogEntry
{
    /// <summary>Gets or sets the severity of the message.</summary>
    public LogLevel Level { get; set; }
    /// <summary>Gets or sets the message text.</summary>
    public string Message { get; set; }
    /// <summary>Gets or sets the exception that caused the message, if any.</summary>
    public Exception? Exception { get; set; }

    public StartupLogEntry(LogLevel level, string message, Exception? exception = null)
    {
        Level = level;
        Message = message;
        Exception = exception;
    }

    /// <summary>Creates an error-level entry from an exception, using its message as the text.</summary>
    public StartupLogEntry(Exception exception)
    {
        // The message is read from the exception before anything is stored, so passing null throws
        // here instead of producing a partly filled entry.
        Message = exception.Message;
        Exception = exception;
        // The level is always Error, whatever the exception type; use the three-argument
        // constructor to record an exception at another severity.
        Level = LogLevel.Error;
    }

    /// <summary>
    /// Use this when the severity is only known at runtime; the factories below fix the level and
    /// pass their other arguments through unchanged.
    /// </summary>
    public static StartupLogEntry Create(LogLevel level, string message, Exception? exception = null)
    {
        return new StartupLogEntry(level, message, exception);
    }

    public static StartupLogEntry Debug(string message, Exception? exception = null)
    {
        return new StartupLogEntry(LogLevel.Debug, message, exception);
    }

    public static StartupLogEntry Info(string message, Exception? exception = null)
    {
        return new StartupLogEntry(LogLevel.Information, message, exception);
    }

    public static StartupLogEntry Warning(string message, Exception? exception = null)
    {
        return new StartupLogEntry(LogLevel.Warning, message, exception);
    }

    public static StartupLogEntry Error(string message, Exception? exception = null)
    {
        return new StartupLogEntry(LogLevel.Error, message, exception);
    }
}
