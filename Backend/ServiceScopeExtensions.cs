/*
 * Shorthand helpers that resolve services from a provider or from a scope's provider, either
 * optionally or as required.
 */
using Microsoft.Extensions.DependencyInjection;

internal static partial class ServiceScopeExtensions
{
    public static T Resolve<T>(this System.IServiceProvider services)
    {
        return services.GetService<T>();
    }

    public static T Resolve<T>(this IServiceScope scope)
    {
        return scope.ServiceProvider.GetService<T>();
    }

    /// <summary>
    /// Throws instead of returning default when T is not registered.
    /// </summary>
    public static T ResolveRequired<T>(this IServiceScope scope)
    {
        return scope.ServiceProvider.GetRequiredService<T>();
    }
}
