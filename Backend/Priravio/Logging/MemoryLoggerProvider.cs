/*
 * Keeps log output in memory. When the provider creates a logger for a name, it also adds that
 * logger's entry list to Entries, so each record the logger writes shows up there. Dispose empties
 * Entries, but the loggers in _loggers keep their own lists.
 */
using Microsoft.Extensions.Logging;
using Priravio.Extensions;
using System;
using System.Collections.Generic;

namespace Priravio.Logging
{
    internal class MemoryLoggerProvider : IInitLoggerProvider
    {
        private readonly Dictionary<string, ILogger> _loggers = new Dictionary<string, ILogger>();
        /// <summary>
        /// Pairs of logger name and list; the logger holds the same list object, so later writes
        /// appear here without copying.
        /// </summary>
        private readonly List<KeyValuePair<string, List<LogEntry>>> _entries = new List<KeyValuePair<string, List<LogEntry>>>(50);

        public List<KeyValuePair<string, List<LogEntry>>> Entries
        {
            get { return _entries; }
        }

        public ILogger CreateLogger(string name)
        {
            return DictionaryExtensions.GetOrAdd<string, ILogger>(_loggers, name, () => CreateMemoryLogger(name));
        }

        private MemoryLogger CreateMemoryLogger(string name)
        {
            var entries = new List<LogEntry>();
            Entries.Add(new KeyValuePair<string, List<LogEntry>>(name, entries));
            return new MemoryLogger(name, entries);
        }

        public void Dispose()
        {
            Entries.Clear();
        }
    }

    internal class MemoryLogger : ILogger
    {
        private readonly string _name;
        private readonly List<LogEntry> _entries;

        public MemoryLogger(string name, List<LogEntry> entries)
        {
            _name = name;
            _entries = entries;
        }

        public virtual void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            // Nothing is formatted yet; state, exception and formatter are stored so the text can
            // be built when it is read.
            _entries.Add(new LogEntry
            {
                LogLevel = logLevel,
                EventId = eventId,
                State = state,
                Exception = exception,
                Formatter = (value, error) => formatter((TState)value, error)
            });
        }

        public virtual bool IsEnabled(LogLevel logLevel)
        {
            // Every level except None counts as enabled; Log itself records whatever it receives
            // without checking.
            return logLevel != LogLevel.None;
        }

        public virtual IDisposable BeginScope<TState>(TState state)
        {
            return EmptyScope.Create();
        }
    }
}
