using Microsoft.Extensions.Logging;
using System;

namespace Priravio
{
    internal partial class WindsorLoggerFactory<T> : AbstractLoggerFactory
    {
        /// <summary>
        /// One cached logger per closed type T, shared by every instance with that T and set on
        /// first use.
        /// </summary>
        private static ILogger<T> _logger;

        private static ILogger CreateGenericLogger(in ILoggerFactory loggerFactory, in T instance, in string loggerName)
        {
            if (instance == null)
            {
                // Only the first call's factory is used; later calls return the cached logger.
                return _logger ??= LoggerFactoryHelper.CreateLogger<T>(loggerFactory);
            }
            Type instanceType = instance.GetType();
            if (typeof(T) == instanceType)
            {
                return _logger ??= LoggerFactoryHelper.CreateLogger<T>(loggerFactory);
            }
            // A subclass instance gets a fresh logger named for its runtime type, which is never
            // cached.
            return LoggerFactoryHelper.CreateLogger(instanceType, loggerFactory);
        }
        /// <inheritdoc/>
        public override ILoggerAdapter Generate()
        {
            // Logger must hold an ILogger<T>, or the cast throws.
            return new WindsorLoggerFactory<T>(default(T), Factory, GetIdentifier(), this.Name, Options, Source, Context, (ILogger<T>)Logger);
        }
    }
}
