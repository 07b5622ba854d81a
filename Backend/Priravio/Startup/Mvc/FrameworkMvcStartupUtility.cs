using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Priravio.Extension.Service;

namespace Priravio.Startup.Mvc
{
    /// <summary>
    /// MVC for the HTTP host: the controllers and background jobs the host names, the app services as controllers (the
    /// service convention of the MVC conventions, 030), and the framework's MVC options.
    /// </summary>
    internal static class FrameworkMvcStartupUtility
    {
        public static IMvcBuilder ConfigureHttpServices(IServiceCollection services, IConfiguration configuration,
            IWebHostEnvironment environment, Action<MvcOptions> configureOptions, params Type[] types)
        {
            foreach (var hostedService in types.Where(t => typeof(IHostedService).IsAssignableFrom(t)))
            {
                services.AddSingleton(typeof(IHostedService), hostedService);
            }

            var controllers = types.Where(t => typeof(ControllerBase).IsAssignableFrom(t)).ToArray();
            var serviceConvention = services.AddMvcConventions();
            return services.AddControllers(options =>
                {
                    ConfigureMvcOptions(options);
                    configureOptions?.Invoke(options);
                })
                .AddControllers(serviceConvention, controllers);
        }

        public static void ConfigureMvcOptions(MvcOptions options)
        {
            options.SuppressAsyncSuffixInActionNames = false;
        }
    }
}
