/*
 * Holds the parts of one log call (level, event id, state, exception and formatter) so that its
 * message text can be built later. FormatMessage passes the stored state and exception to the
 * stored formatter.
 */
using Microsoft.Extensions.Logging;

namespace Priravio._.util;

public class DeferredLogEntry
{
    private LogLevel _logLevel;

    private EventId _eventId;

    private object? _state;
    private Exception? _exception;

    /// <summary>
    /// The formatter takes the state as object rather than a generic type, so one entry type can
    /// hold state of any type.
    /// </summary>
    private Func<object, Exception?, string> _formatter;

    public LogLevel GetLogLevel()
    {
        return _logLevel;
    }

    public void SetLogLevel(LogLevel logLevel)
    {
        _logLevel = logLevel;
    }

    public EventId GetEventId()
    {
        return _eventId;
    }

    public void SetEventId(EventId eventId)
    {
        _eventId = eventId;
    }

    public object? GetState()
    {
        return _state;
    }

    public void SetState(object state)
    {
        _state = state;
    }

    public Exception? GetException()
    {
        return _exception;
    }

    public void SetException(Exception exception)
    {
        _exception = exception;
    }

    public Func<object, Exception?, string> GetFormatter()
    {
        return _formatter;
    }

    public void SetFormatter(Func<object, Exception?, string> formatter)
    {
        _formatter = formatter;
    }

    /// <summary>
    /// The text is built anew on each call and not cached, so changing the state or exception
    /// through the setters changes the result.
    /// </summary>
    public string FormatMessage()
    {
        return GetFormatter()(GetState()!, GetException());
    }
}
