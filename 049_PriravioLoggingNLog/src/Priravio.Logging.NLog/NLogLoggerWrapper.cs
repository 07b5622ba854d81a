using System;
using Microsoft.Extensions.Logging;

namespace Priravio.Logging.NLog
{
    /// <summary>
    /// Wraps a logger of the NLog provider, so that the start's loggers can be handed out under one type.
    /// </summary>
    internal class NLogLoggerWrapper : ILogger
    {
        private readonly ILogger _inner;

        public NLogLoggerWrapper(ILogger inner)
        {
            _inner = inner;
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => _inner.BeginScope(state);

        public bool IsEnabled(LogLevel logLevel) => _inner.IsEnabled(logLevel);

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            => _inner.Log(logLevel, eventId, state, exception, formatter);
    }
}
