using Priravio.Modules;

namespace Priravio.Modularity;

/// <summary>
///     Base of the program's modules. The module system calls, for every module in dependency order:
///     <see cref="PreConfigureServices" />, then <see cref="ConfigureModuleServices" /> (which goes on to both <c>ConfigureServices</c>);
///     once the services are built, <see cref="InitializeModule" /> (which goes on to <see cref="ConfigureModule" /> and
///     <see cref="OnApplicationInitialization" />), then <see cref="ConfigurePipeline" />.
/// </summary>
public abstract class PriravioModule : IModule
{
    public virtual void PreConfigureServices(ServiceConfigurationContext context)
    {
    }

    public virtual void ConfigureModuleServices(ServiceConfigurationContext context)
    {
        ConfigureServices(context);
        Initialize(context);
    }

    public virtual void Initialize(ServiceConfigurationContext context)
    {
    }

    public virtual void ConfigureServices(ServiceConfigurationContext context) => ConfigureServices((IModuleContext)context);

    public virtual void ConfigureServices(IModuleContext context)
    {
    }

    public virtual void InitializeModule(ApplicationInitializationContext context) => ConfigureModule(context);

    public virtual void ConfigureModule(ApplicationInitializationContext context) => OnApplicationInitialization(context);

    public virtual void OnApplicationInitialization(ApplicationInitializationContext context)
    {
    }

    public virtual void ConfigurePipeline(ApplicationInitializationContext context)
    {
    }

    public override string ToString() => GetType().FullName;
}
