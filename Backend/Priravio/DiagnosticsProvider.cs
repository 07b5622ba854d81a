/*
 * Implements IDiagnosticsProvider by passing each request to the static factories in
 * DiagnosticsExtensions, using the logger factory given at construction. The diagnostics it
 * returns carry no service scope.
 */
using Microsoft.Extensions.Logging;

namespace Priravio
{
    internal class DiagnosticsProvider : IDiagnosticsProvider
    {
        private readonly ILoggerProvider loggerProvider;
        private readonly ILoggerFactory loggerFactory;

        public DiagnosticsProvider(ILoggerProvider provider, ILoggerFactory factory)
        {
            loggerProvider = provider;
            loggerFactory = factory;
        }

        public IDiagnostics CreateDiagnostics<T>(T owner)
        {
            return DiagnosticsExtensions.CreateDiagnostics(owner, loggerFactory);
        }

        public IDiagnostics CreateDiagnostics<T>(T owner, string name)
        {
            return DiagnosticsExtensions.CreateDiagnostics(owner, name, loggerFactory);
        }
    }
}
