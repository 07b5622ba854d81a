using System;
using Microsoft.Extensions.Logging;

namespace Priravio.Logging.NLog
{
    /// <summary>
    /// A Microsoft.Extensions.Logging logger writing to one NLog logger.
    /// </summary>
    internal class NLogLogger : ILogger
    {
        private readonly global::NLog.Logger _logger;

        public NLogLogger(global::NLog.Logger logger)
        {
            _logger = logger;
        }

        public IDisposable BeginScope<TState>(TState state) where TState : notnull => global::NLog.ScopeContext.PushNestedState(state);

        public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None && _logger.IsEnabled(ToNLogLevel(logLevel));

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;
            _logger.Log(typeof(NLogLogger), global::NLog.LogEventInfo.Create(ToNLogLevel(logLevel), _logger.Name, exception, null, formatter(state, exception)));
        }

        private static global::NLog.LogLevel ToNLogLevel(LogLevel logLevel) => logLevel switch
        {
            LogLevel.Trace => global::NLog.LogLevel.Trace,
            LogLevel.Debug => global::NLog.LogLevel.Debug,
            LogLevel.Information => global::NLog.LogLevel.Info,
            LogLevel.Warning => global::NLog.LogLevel.Warn,
            LogLevel.Error => global::NLog.LogLevel.Error,
            LogLevel.Critical => global::NLog.LogLevel.Fatal,
            _ => global::NLog.LogLevel.Off
        };
    }
}
