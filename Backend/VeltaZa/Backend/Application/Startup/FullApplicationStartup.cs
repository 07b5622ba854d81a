/*
 * Acts as the host's startup class. Its constructor records the web host environment and
 * configuration and, in debug mode, moves both the working directory and the shared home directory
 * from the build output folder back to the folder above bin. Service registration and pipeline
 * setup both forward to HttpApplicationStartupExecutor, passing the environment captured in the
 * constructor, so the constructor must run before either call.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using VeltaZa;
using VeltaZa.Backend.Startup;
using VeltaZa.Configuration;

namespace VeltaZa.Backend.Application.Startup
{
    public class FullApplicationStartup
    {
        private readonly IWebHostEnvironment _environment;

        public FullApplicationStartup(IWebHostEnvironment environment, IConfiguration configuration)
        {
            _environment = environment;
            Configuration = configuration;
            HostEnvironmentAccessor.SetEnvironment(environment);
            // Example: a content root of /app/src/bin/Debug/net8.0 puts binIndex at the last /bin,
            // giving a home of /app/src. A root that contains no /bin is used unchanged.
            if (DebugHelper.IsDebugMode())
            {
                var contentRootPath = environment.ContentRootPath;
                var binIndex = contentRootPath.LastIndexOf($"{Path.DirectorySeparatorChar}bin", StringComparison.Ordinal);
                var homeDirectory = binIndex >= 0 ? contentRootPath.Substring(0, binIndex) : contentRootPath;
                Environment.CurrentDirectory = homeDirectory;
                Directory.SetCurrentDirectory(homeDirectory);
                HomeDirectoryProvider.GetInstance().SetHomeDirectory(homeDirectory);
            }
        }
        public IConfiguration Configuration { get; set; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            HttpApplicationStartupExecutor.ConfigureServices(services, _environment, Configuration);
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline..
        public void Configure(IApplicationBuilder app)
        {
            // The lifetime is resolved from the built application services, and GetRequiredService
            // throws if it is not registered. The env and environment arguments passed on below
            // end up as the same object, _environment.
            Configure(app, _environment, app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>(),app.ApplicationServices);
        }

        private void Configure(IApplicationBuilder app, IHostEnvironment env, IHostApplicationLifetime applicationLifetime,IServiceProvider serviceProvider)
        {
            HttpApplicationStartupExecutor.Configure(app, env, applicationLifetime, serviceProvider, _environment);
        }
    }
}
