using Microsoft.Extensions.Logging;
using System;

namespace Priravio.Logging
{
    /// <summary>
    /// A log call kept in memory: level, event, state, exception and the formatter that renders it.
    /// </summary>
    public class LogEntry
    {
        public LogLevel LogLevel { get; set; }

        public EventId EventId { get; set; }

        public object State { get; set; }

        public Exception Exception { get; set; }

        public Func<object, Exception, string> Formatter { get; set; }
    }
}
