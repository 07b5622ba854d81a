/*
 * Keeps one ConfigurationActions<T> per T inside the service collection, wrapped in an object
 * accessor. Configure adds actions during setup; CreateConfigured and ApplyConfiguration later run
 * them on new or existing instances. GetConfigurationActions creates and registers the list on
 * first use, so later calls share it.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace Priravio.DependencyInjection;

internal static class ConfigurationActionServiceCollectionExtensions
{
    public static IServiceCollection Configure<T>(this IServiceCollection services, Action<T> configure)
    {
        services.GetConfigurationActions<T>().Add(configure);
        return services;
    }

    public static T CreateConfigured<T>(this IServiceCollection services) where T : new()
    {
        return services.ApplyConfiguration(new T());
    }

    public static T ApplyConfiguration<T>(this IServiceCollection services, T instance)
    {
        // With no actions registered, the instance comes back unchanged.
        services.GetConfigurationActions<T>().Apply(instance);
        return instance;
    }

    public static ConfigurationActions<T> GetConfigurationActions<T>(this IServiceCollection services)
    {
        var accessor = ServiceCollectionLookup.FindInstance<ObjectAccessor<ConfigurationActions<T>>>(services);
        ConfigurationActions<T> result = accessor == null ? null : accessor.GetValue();
        if (result == null)
        {
            result = new ConfigurationActions<T>();
            ObjectAccessorRegistration.AddObjectAccessor<ConfigurationActions<T>>(services, result);
        }
        return result;
    }
}
