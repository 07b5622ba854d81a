using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Abstractions;
using VeltaZa.Backend.Startup.Runtime;

namespace VeltaZa.Backend.App;

/// <summary>
/// Sets up the program's services: the Windsor container the modules register into, held in the service collection.
/// </summary>
internal static class VeltaZaServiceCollectionBuilder
{
    public static IServiceCollection Setup(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        if (services.GetSingletonServiceOrNull<IWindsorContainer>() == null)
        {
            services.AddSingleton<IWindsorContainer>(new WindsorContainer());
        }

        // The startup status, performance mode, shutdown and runtime statistics behind api/startup, api/Startup and
        // api/runtime (registered as StartupModule registers the app's services; they move there once it is in the module graph).
        var container = services.GetSingletonServiceOrNull<IWindsorContainer>();
        container.Register(
            Component.For<IPerformanceModeManager>().ImplementedBy<PerformanceModeManager>().LifestyleSingleton(),
            Component.For<IShutdownHandler>().ImplementedBy<ShutdownHandler>().LifestyleSingleton(),
            Component.For<IRuntimeStatisticsProvider>().ImplementedBy<RuntimeStatisticsProvider>().LifestyleSingleton(),
            Component.For<IStartupService>().ImplementedBy<StartupService>().LifestyleSingleton());
        AppOptions.Instance = new AppOptions(container);

        return services;
    }
}
