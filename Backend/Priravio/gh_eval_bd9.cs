/*
 * Creates loggers for typed diagnostics, caching one per closed type T, and clones instances
 * reusing the current logger.
 */
using Microsoft.Extensions.Logging;
using System;
using VeltaZa.Chronicle.Auth;

namespace Priravio
{
    internal partial class TypedDiagnostics<T> : DiagnosticsBase
    {
        private static ILogger<T> cachedLogger;

        public override IDiagnostics CloneDiagnostics()
        {
            return new TypedDiagnostics<T>(default, Name, GetServiceName(), Level,
                Parent, Context, LoggerFactory, (ILogger<T>)Logger);
        }

        private static ILogger CreateLogger(in ILoggerFactory factory, in T owner)
        {
            Type ownerType;
            if (owner != null)
            {
                ownerType = owner.GetType();
                // Owners of a derived runtime type get a fresh, uncached logger for that type.
                if (ownerType != typeof(T))
                {
                    return DiagnosticsExtensions.CreateLogger(ownerType, factory);
                }
            }

            // Null owners or exact-T owners share the cached logger, made on first call.
            return cachedLogger ??= DiagnosticsExtensions.CreateLogger<T>(factory);
        }
    }
}
