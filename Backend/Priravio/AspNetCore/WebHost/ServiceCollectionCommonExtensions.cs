using Microsoft.Extensions.DependencyInjection;

namespace Priravio.AspNetCore.WebHost;

/// <summary>
/// Reads objects registered as instances from a service collection, before the services are built.
/// </summary>
static class ServiceCollectionCommonExtensions
{
    public static T GetSingletonInstanceOrNull<T>(this IServiceCollection services) where T : class
    {
        return services.LastOrDefault(d => d.ServiceType == typeof(T))?.ImplementationInstance as T;
    }
}
