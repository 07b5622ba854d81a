/*
 * Registers the web application's services and builds its request pipeline. Service setup adds a
 * CORS policy, runs module preprocessing, registers options and the configuration, then hands the
 * background jobs and controllers to FrameworkMvcStartupUtility. Pipeline setup adds
 * Exceptionless, then static and default files, routing, CORS, the console-based authorization
 * middleware and the module pre-route hook, and finally runs StartupPostProcessor. Middleware runs
 * in the order it is added, so moving these calls changes which request stages see which handling.
 */
using System;
using System.IO;
using System.Linq;
using AutoMapper.Internal;
using Exceptionless;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using NLog;
using Priravio.Startup.Init;
using Priravio.Startup.Mvc;
using VeltaZa;
using VeltaZa.Backend.App;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.Startup;
using VeltaZa.Configuration;
using VeltaZa.FileSystem.Controllers;
using VeltaZa.FileSystem.HostedServices;
using VeltaZa.FileSystem.Web;

namespace VeltaZa.Backend.Application.Startup
{
    public class HttpApplicationStartupExecutor
    {
        public const bool UseApi = true;
        /// <summary>
        /// AddPolicy and UseCors share this name, and the two must match for the registered rules
        /// to apply.
        /// </summary>
        private const string AllowAnyCorsPolicy2 = "AllowAnyCorsPolicy2";
        public static void ConfigureServices(IServiceCollection services, IWebHostEnvironment env,IConfiguration configuration)
        {
            HostEnvironmentAccessor.SetEnvironment(env);
            // Repeats the debug-mode home-directory step from FullApplicationStartup's
            // constructor. A content root of /app/src/bin/Debug sets /app/src again before any
            // services are registered.
            if (DebugHelper.IsDebugMode())
            {
                var contentRootPath = env.ContentRootPath;
                var binIndex = contentRootPath.LastIndexOf($"{Path.DirectorySeparatorChar}bin", StringComparison.Ordinal);
                var homeDirectory = binIndex >= 0 ? contentRootPath.Substring(0, binIndex) : contentRootPath;
                Environment.CurrentDirectory = homeDirectory;
                Directory.SetCurrentDirectory(homeDirectory);
                HomeDirectoryProvider.GetInstance().SetHomeDirectory(homeDirectory);
            }
            ConfigureServicesInternal(services, env,configuration);
        }

        private static void ConfigureServicesInternal(IServiceCollection services, IWebHostEnvironment env, IConfiguration configuration)
        {
            // NLog's static LogManager is used here because the service provider, and with it
            // ILoggerFactory, is not built yet during registration.
            var logger = NLog.LogManager.GetLogger("Startup");
            logger.Info("ConfigureHttpServices");
            ConfigureHttpServices(services, configuration, env);
            logger.Info("PostConfigureHttpServices");

        }

        private static void ConfigureHttpServices(IServiceCollection services,IConfiguration configuration,IWebHostEnvironment env)
        {
            // A missing App:CorsOrigins key yields an empty array. A value of "a,,b" yields a and
            // b: empty entries are dropped, but surrounding whitespace is kept.
            var cfgOrigins = configuration["App:CorsOrigins"]?.Split(",", StringSplitOptions.RemoveEmptyEntries)??[];

            var origins = AppConfigurations.AllowOrigins;

            // Allowed origins are the built-in AppConfigurations list followed by the configured
            // ones, with duplicates kept. Because credentials are allowed, explicit origins are
            // listed instead of AllowAnyOrigin.
            services.AddCors(
                options => options.AddPolicy(AllowAnyCorsPolicy2, builder => builder   
                                    .AllowAnyHeader()
                                    .WithOrigins(origins.Concat(cfgOrigins).ToArray())
                                    .AllowAnyHeader()
                                    .AllowAnyMethod()
                                    .AllowCredentials()
                    
                ));

            //Process Module Files
            InitModuleAssemblyActions.PreProcessServices(services);

            // Registers a named options instance "Demo" without binding it to any configuration
            // section.
            services.AddOptions<VeltaZa.Configuration.FileSystemConfiguration>("Demo");
            services.AddSingleton<IConfiguration>(configuration);
            // Hands the listed background job and controller types, along with the configuration
            // and environment, to the shared MVC setup.
            FrameworkMvcStartupUtility.ConfigureHttpServices(services, configuration, env, null,
                typeof(EntityRollbackBackgroudJob),
                typeof(FileSystemWatchBackgroupJob),
                typeof(StatusCheckBackgroupJob),
                typeof(AppDataQueryProcessBackgroundJob),
                typeof(RequestMailSenderJob),
                typeof(EntityBackupBackgroudJob),
                typeof(HomeController), typeof(TestController)
            );



        }

        public static void Configure(IApplicationBuilder app, IHostEnvironment env, IHostApplicationLifetime applicationLifetime,IServiceProvider serviceProvider,IWebHostEnvironment environment)
        {
            

            ConfigureInternal(app, env, applicationLifetime,serviceProvider,environment);
        }

        private static void ConfigureInternal(IApplicationBuilder app, IHostEnvironment env, IHostApplicationLifetime applicationLifetime,IServiceProvider serviceProvider,IWebHostEnvironment environment)
        {
            // Logging here comes from the built container's ILoggerFactory, unlike the NLog logger
            // used during service registration.
            var logger = serviceProvider.GetRequiredService<ILoggerFactory>().CreateLogger("Startup");
            logger.LogInformation("Configure...");
            //Exceptionless Plugin
            app.UseExceptionless();
            
            ConfigureHttpApp(app, env);
            // Runs after the module pre-route hook, once all of the middleware above is in place.
            StartupPostProcessor.PostProcess(app);

        }
        private static void ConfigureHttpApp(IApplicationBuilder app, IHostEnvironment env)
        {

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            app.UseStaticFiles();

            app.UseDefaultFiles();
            app.UseRouting();
            // Placed after UseRouting and ahead of the authorization middleware, so CORS headers
            // and preflight handling are applied before that middleware runs.
            app.UseCors(AllowAnyCorsPolicy2);
            app.UseMiddleware<ConsoleBasedAuthorizationMiddleware>();
            InitModuleAssemblyActions.PreRouteHttpConfigure(app);

        }

        private static void ConfigureMvcOptions(MvcOptions options)
        {
            options.Filters.Add<StartupReadyFilter>();
            FrameworkMvcStartupUtility.ConfigureMvcOptions(options);
        }
    }

}
