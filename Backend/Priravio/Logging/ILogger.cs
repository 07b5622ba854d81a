/*
 * Writes each log message straight to the console using the caller's formatter, treats every level
 * as enabled and returns an empty scope; the generic form only adds the typed logger interface.
 */
using System;
using Microsoft.Extensions.Logging;

namespace Priravio.Logging
{
    internal class ConsoleLogger : ILogger
    {
        public static ConsoleLogger<T> Create<T>()
        {
            return new ConsoleLogger<T>();
        }

        /// <summary>
        /// Level and event id are ignored; only the formatted text is printed.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            System.Console.WriteLine(formatter(state, exception));
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return EmptyScope.Create();
        }
    }

    internal class ConsoleLogger<T> : ConsoleLogger, ILogger<T>
    {
    }
}
