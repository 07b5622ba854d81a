using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Logging;

namespace Priravio.Extensions;

/// <summary>
/// The logger of the start (the <see cref="IInitLoggerProvider" /> registered in the service collection) while the services
/// are still being registered.
/// </summary>
internal static class ExtensionServiceCollectionExtensions
{
    public static ILogger GetLogger(this IServiceCollection services)
    {
        var provider = services.LastOrDefault(x => x.ServiceType == typeof(IInitLoggerProvider))?.ImplementationInstance as IInitLoggerProvider;
        return provider?.CreateLogger("Priravio.Extensions") ?? NullLogger.Instance;
    }
}
