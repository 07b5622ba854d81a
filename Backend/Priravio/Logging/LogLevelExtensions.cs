/*
 * Sets a builder's log level and returns that same builder, keeping its derived type so calls can
 * be chained.
 */
using Microsoft.Extensions.Logging;

namespace Priravio.Logging
{
    internal static class LogLevelExtensions
    {
        public static TBuilder WithLogLevel<TBuilder>(this TBuilder builder, LogLevel logLevel) where TBuilder : LogEventBuilder
        {
            Guard.NotNull(builder, "exception");
            builder.SetLogLevel(logLevel);
            return builder;
        }
    }
}
