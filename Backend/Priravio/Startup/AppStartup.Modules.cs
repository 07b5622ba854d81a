using Microsoft.Extensions.Logging;
using Priravio.Modularity;
using Priravio.Modules;

namespace Priravio.Startup;

/// <summary>
/// The program's modules in dependency order, initialized once its services are built.
/// </summary>
internal class AppStartup
{
    private readonly ILogger _logger;

    public AppStartup(IReadOnlyList<IModule> modules, ILogger logger)
    {
        Modules = modules;
        _logger = logger;
    }

    public IReadOnlyList<IModule> Modules { get; }

    public void Initialize(IServiceProvider serviceProvider)
    {
        var context = new ApplicationInitializationContext(serviceProvider);
        foreach (var module in Modules.OfType<PriravioModule>())
        {
            _logger.LogInformation("Initialize {Module}", module.GetType().FullName);
            module.InitializeModule(context);
        }
    }

    public void ConfigurePipeline(IServiceProvider serviceProvider)
    {
        var context = new ApplicationInitializationContext(serviceProvider);
        foreach (var module in Modules.OfType<PriravioModule>())
        {
            module.ConfigurePipeline(context);
        }
    }
}
