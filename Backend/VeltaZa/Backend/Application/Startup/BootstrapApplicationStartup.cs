using Castle.DynamicProxy;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The first step of the bootstrap: the builders of the framework services that the modules extend (options, SignalR
    /// hubs), and the options of the aspect proxies.
    /// </summary>
    internal static class BootstrapApplicationStartup
    {
        public static void ConfigureBuilders(IServiceCollection services)
        {
            services.AddOptions();
            services.AddSignalR();
        }

        public static ProxyGenerationOptions CreateBindingOptions()
        {
            return new ProxyGenerationOptions();
        }
    }
}
