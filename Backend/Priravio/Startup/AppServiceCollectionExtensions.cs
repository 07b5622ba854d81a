/*
 * Exposes the startup entry points as extension methods on IServiceCollection. Each overload
 * forwards to AppModuleSystemStartup and passes the configuration, environment and optional
 * module-system callback through unchanged. Callers name the root module either as the type
 * argument T, which must implement IModule, or as a Type value. The Async variants await the
 * matching asynchronous setup and return the resulting AppStartup.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Priravio.Core;
using Priravio.Modules;

namespace Priravio.Startup;

internal static class AppServiceCollectionExtensions
{
    public static AppStartup Setup<T>(
        this IServiceCollection services, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem = null)
        where T : IModule
        => AppModuleSystemStartup.Setup<T>(services, configuration, environment, configureModuleSystem);

    /// <summary>
    /// Unlike the generic overload, the module type is only known at run time here, so no IModule
    /// constraint is checked at compile time.
    /// </summary>
    public static AppStartup Setup(
        this IServiceCollection services, Type moduleType, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem = null)
        => AppModuleSystemStartup.Setup(moduleType, services, configuration, environment, configureModuleSystem);

    public static async Task<AppStartup> SetupAsync<T>(
        this IServiceCollection services, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem = null)
        where T : IModule
        => await AppModuleSystemStartup.SetupAsync<T>(services, configuration, environment, configureModuleSystem);

    /// <summary>
    /// The Type-based async variant moves moduleType ahead of services when it forwards the call,
    /// matching the parameter order of the target method.
    /// </summary>
    public static async Task<AppStartup> SetupAsync(
        this IServiceCollection services, Type moduleType, IConfiguration configuration, IHostEnvironment environment,
        Action<IModuleSystemBuilder>? configureModuleSystem = null)
        => await AppModuleSystemStartup.SetupAsync(moduleType, services, configuration, environment, configureModuleSystem);
}
