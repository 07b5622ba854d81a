using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Priravio.Modularity;

/// <summary>
///     Handed to each module while the program's services are registered.
/// </summary>
public class ServiceConfigurationContext : IModuleContext
{
    public ServiceConfigurationContext(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        Services = services;
        Configuration = configuration;
        Environment = environment;
    }

    public IServiceCollection Services { get; }

    public IConfiguration Configuration { get; }

    public IHostEnvironment Environment { get; }

    public IServiceCollection GetServices() => Services;

    public IServiceCollection GetServiceCollection() => Services;
}
