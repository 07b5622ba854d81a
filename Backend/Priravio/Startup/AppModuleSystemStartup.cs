using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Priravio.Logging;
using Priravio.Modularity;
using Priravio.Modules;
using Priravio.Utilities;

namespace Priravio.Startup;

/// <summary>
/// Sets up the module graph of a root module: its modules (the root and what it depends on, logged as a tree), ordered so
/// that each comes after the modules it depends on, created, and each one's services registered.
/// </summary>
internal static class AppModuleSystemStartup
{
    public static AppStartup Setup<T>(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem)
        where T : IModule
        => Setup(typeof(T), services, configuration, environment, configureModuleSystem);

    public static AppStartup Setup(Type moduleType, IServiceCollection services, IConfiguration configuration,
        IHostEnvironment environment, Action<IModuleSystemBuilder>? configureModuleSystem)
    {
        var logger = GetInitLogger(services);
        logger.LogInformation("Modules of {Root}:", moduleType.FullName);

        var builder = new ModuleSystemBuilder();
        configureModuleSystem?.Invoke(builder);

        var moduleTypes = ModuleDependencyHelper.GetAllDependencies(moduleType, logger);
        foreach (var extra in builder.ModuleTypes)
        {
            moduleTypes.UnionWith(ModuleDependencyHelper.GetAllDependencies(extra, logger));
        }

        var sorted = Eval.TopologicalSort(moduleTypes);
        var modules = sorted.Select(type => CreateModule(type, services, configuration, environment)).ToList();

        services.AddTransient(typeof(AutoRegisterInjection<>));

        var context = new ServiceConfigurationContext(services, configuration, environment);
        foreach (var module in modules.OfType<PriravioModule>())
        {
            module.PreConfigureServices(context);
        }

        foreach (var module in modules.OfType<PriravioModule>())
        {
            logger.LogInformation("ConfigureServices {Module}", module.GetType().FullName);
            module.ConfigureModuleServices(context);
        }

        var startup = new AppStartup(modules, logger);
        services.AddSingleton(startup);
        return startup;
    }

    public static Task<AppStartup> SetupAsync<T>(IServiceCollection services, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem)
        where T : IModule
        => Task.FromResult(Setup<T>(services, configuration, environment, configureModuleSystem));

    public static Task<AppStartup> SetupAsync(Type moduleType, IServiceCollection services, IConfiguration configuration,
        IHostEnvironment environment, Action<IModuleSystemBuilder>? configureModuleSystem)
        => Task.FromResult(Setup(moduleType, services, configuration, environment, configureModuleSystem));

    private static ILogger GetInitLogger(IServiceCollection services)
    {
        var provider = services.LastOrDefault(x => x.ServiceType == typeof(IInitLoggerProvider))?.ImplementationInstance as IInitLoggerProvider;
        return provider?.CreateLogger("ModuleSystem") ?? NullLogger.Instance;
    }

    /// <summary>
    /// A module's constructor takes the configuration, the environment, or objects already registered as instances.
    /// </summary>
    private static IModule CreateModule(Type type, IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        var constructor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .OrderByDescending(c => c.GetParameters().Length).First();
        var arguments = constructor.GetParameters().Select(p =>
        {
            if (p.ParameterType.IsInstanceOfType(configuration)) return configuration;
            if (p.ParameterType.IsInstanceOfType(environment)) return environment;
            var instance = services.LastOrDefault(x => x.ServiceType == p.ParameterType)?.ImplementationInstance;
            return instance ?? (p.HasDefaultValue ? p.DefaultValue : null);
        }).ToArray();
        return (IModule)constructor.Invoke(arguments);
    }

    private sealed class ModuleSystemBuilder : IModuleSystemBuilder
    {
        public List<Type> ModuleTypes { get; } = new();

        public IModuleSystemBuilder AddModule(Type moduleType)
        {
            ModuleTypes.Add(moduleType);
            return this;
        }
    }
}
