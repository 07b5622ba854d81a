using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Priravio.Modules;
using Priravio.Startup;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// Runs the module system from the program's root module: its modules, in dependency order, register their services.
    /// </summary>
    internal static class BootstrapApplicationModule
    {
        public static AppStartup RegisterModules<TModule>(IServiceCollection services, IConfiguration configuration,
            IHostEnvironment environment, Action<IModuleSystemBuilder> configure)
        {
            return services.Setup(typeof(TModule), configuration, environment, configure);
        }
    }
}
