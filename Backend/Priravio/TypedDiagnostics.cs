using Microsoft.Extensions.Logging;
using VeltaZa.Chronicle.Auth;

namespace Priravio
{
    internal partial class TypedDiagnostics<T>
    {
        public TypedDiagnostics(T value, string name, string serviceName, int level, DiagnosticsBase parent,
            IServiceScopeContext context, ILoggerFactory factory, ILogger<T> logger)
            : base(value, name, serviceName, level, parent, context, factory, logger ?? CreateLogger(factory, value))
        {
        }
    }
}
