using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

namespace Priravio.Logging.NLog
{
    /// <summary>
    /// Wraps a logger of the NLog provider for the start: what it logs is kept in <paramref name="entries" /> too.
    /// </summary>
    internal class NLogLoggerWrapper : ILogger
    {
        private readonly ILogger _inner;
        private readonly List<LogEntry> _entries;

        public NLogLoggerWrapper(ILogger inner, List<LogEntry> entries)
        {
            _inner = inner;
            _entries = entries;
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => _inner.BeginScope(state);

        public bool IsEnabled(LogLevel logLevel) => _inner.IsEnabled(logLevel);

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            lock (_entries)
            {
                _entries.Add(new LogEntry
                {
                    LogLevel = logLevel,
                    EventId = eventId,
                    State = state,
                    Exception = exception,
                    Formatter = (value, error) => formatter((TState)value, error)
                });
            }

            _inner.Log(logLevel, eventId, state, exception, formatter);
        }
    }
}
