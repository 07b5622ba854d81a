/*
 * Stores an IConfiguration in a service collection and reads one back, preferring the registered
 * HostBuilderContext's configuration.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;

// ReSharper disable once CheckNamespace
internal static class ConfigurationServiceCollectionExtensions
{
    public static IServiceCollection Configure(this IServiceCollection collection, IConfiguration configuration)
    {
        // Replace removes an earlier IConfiguration registration, so repeated calls keep a single
        // singleton.
        return collection.Replace(ServiceDescriptor.Singleton(configuration));
    }

    public static IConfiguration GetConfiguration(this IServiceCollection collection)
    {
        // Falls back when no HostBuilderContext instance is registered or its Configuration is
        // null.
        if (!(ServiceCollectionLookup.FindInstance<HostBuilderContext>(collection) is { } context
              && context.Configuration is { }))
        {
            return ServiceCollectionLookup.GetInstance<IConfiguration>(collection)!;
        }

        return context.Configuration as IConfigurationRoot;
    }
}
