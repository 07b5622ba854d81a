/*
 * Prepares startup in two ways. One method picks the application's root path and records it, with
 * the current AppDomain and its Id, in a new AppDomainPath that is passed to the static
 * AppDomainPath.SetPath. The other registers the bootstrap services in the dependency container.
 */
using Common.Tools;
using Priravio.Configurations.Configuration;
using Priravio.Modularity.Plugins;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Priravio.Startup.Startup.Services;
using System;
using System.IO;

namespace Priravio.Startup
{
    internal class 启动初始化
    {
        public static void 初始化启动路径(IHostEnvironment hostEnvironment)
        {
            string path = null;
            if (TurnConfig.IsScanStartupFile())
            {
                string full = hostEnvironment.ContentRootPath;
                // When startup-file scanning is on, the content root is cut before its last
                // separator-plus-bin segment, so /app/bin/Debug/net6.0 becomes /app. That folder
                // becomes the process's current directory. With no such segment, the full path is
                // kept.
                int index = full.LastIndexOf($@"{Path.DirectorySeparatorChar}bin", StringComparison.Ordinal);
                string currentDir = index >= 0 ? full.Substring(0, index) : full;
                // 文件根目录,主要用于扩展加载驱动目录路径 
                Environment.CurrentDirectory = currentDir;
                Directory.SetCurrentDirectory(currentDir);
                path = currentDir;
            }
            else
            {
                path = hostEnvironment.ContentRootPath;
            }

            AppDomainPath appDomainPath = new AppDomainPath();
            appDomainPath.SetPath(path);
            appDomainPath.SetPath(AppDomain.CurrentDomain);
            appDomainPath.SetPath(AppDomain.CurrentDomain.Id);
            // 时间格式化
            AppDomainPath.SetPath(appDomainPath);
        }
        
        public static void 添加引导依赖(IServiceCollection services)
        {
            services.AddScoped(typeof(StandardStartupLogger));
            services.AddScoped(typeof(StandardStartupLoggerService));
            services.AddSingleton<GlobalLoggerService>();
            services.AddSingleton<ModularityScanner>();
            // Resolving the interface through the concrete registration makes both names return
            // the same singleton instance.
            services.AddSingleton<IModularityScanner>((provider)=>
            {
                return  provider.GetRequiredService<ModularityScanner>();
            });
            // Each scope gets a ModularityContext holding the service collection itself and that
            // scope's provider.
            services.AddScoped((provider) =>
            {
                return new ModularityContext(services, provider);
            });
        }
    }
}
