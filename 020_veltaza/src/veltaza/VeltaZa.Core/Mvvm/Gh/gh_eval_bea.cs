using Microsoft.Extensions.Logging;

namespace Priravio
{
    internal class DiagnosticsProvider : gh_eval_bd7
    {
        private readonly ILoggerProvider loggerProvider;
        private readonly ILoggerFactory loggerFactory;

        public DiagnosticsProvider(ILoggerProvider provider, ILoggerFactory factory)
        {
            loggerProvider = provider;
            loggerFactory = factory;
        }

        public gh_eval_bd6 eval_om<T>(T owner)
        {
            return DiagnosticsExtensions.CreateDiagnostics(owner, loggerFactory);
        }

        public gh_eval_bd6 eval_on<T>(T owner, string name)
        {
            return DiagnosticsExtensions.CreateDiagnostics(owner, name, loggerFactory);
        }
    }
}
