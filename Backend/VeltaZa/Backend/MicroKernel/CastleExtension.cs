/*
 * Hooks a Castle Windsor container into service setup: after the base configuration it looks up
 * the container registered as a singleton and calls Register on it, then during application
 * configuration it runs the base step before initializing the context.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.Common;

namespace VeltaZa.Backend.MicroKernel;

[ServiceConfigureException(typeof(ServiceConfigureStartupExceptionResolver))]
internal class CastleDependencyInjection : DependencyInjectionConfigurator
{
    public CastleDependencyInjection(IConfiguration config, IHostEnvironment env)
    {
    }

    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);

        var host = context.Services.GetSingletonServiceOrNull<IWindsorContainer>();

        host.Register();
    }

    public override void Configure(ApplicationConfigurationContext context)
    {
        base.Configure(context);
        context.Initialize();
    }

    /// <summary>
    /// Shorthand that starts a Windsor component registration for T.
    /// </summary>
    public static ComponentRegistration<T> Register<T>() where T : class
    {
        return Component.For<T>();
    }
}
