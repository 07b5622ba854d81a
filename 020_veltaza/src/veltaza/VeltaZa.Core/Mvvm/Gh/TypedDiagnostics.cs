using Microsoft.Extensions.Logging;

namespace Priravio
{
    internal partial class TypedDiagnostics<T>
    {
        public TypedDiagnostics(T value, string name, string serviceName, int level, gh_eval_bd8 parent,
            gh_eval_abb context, ILoggerFactory factory, ILogger<T> logger)
            : base(value, name, serviceName, level, parent, context, factory, logger ?? CreateLogger(factory, value))
        {
        }
    }
}
