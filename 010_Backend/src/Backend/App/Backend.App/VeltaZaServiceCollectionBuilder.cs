using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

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

        return services;
    }
}
