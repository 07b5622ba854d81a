/*
 * Starts the bootstrap from the application builder, either asynchronously or synchronously. Both
 * entry points first check that the builder is not null. They then run the registered
 * IPrepared<IApplicationBuilder> on it and resolve the StartupStarter. Its Stop and Dispose are
 * hooked to the host's lifetime before it is started with the application's service provider.
 */
using Common.Tools;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Priravio.IO.Extensions;
using Priravio.Startup.Startup.Configuration;
using Priravio.Startup.Startup.Services;

namespace Priravio.Startup
{
    /// <summary>
    /// 启动内部注册扩展
    /// </summary>
    internal static class 启动引导扩展
    {
        /// <summary>
        /// 启动阶段结束，进入准备阶段
        /// </summary>
        /// <param name="app"></param>
        public static async Task 启动启动引导程序(this IApplicationBuilder app)
        {
            这.检查不为空(app, nameof(app));
            StartupStarter starter = app.进行启动准备();
           await starter.StartAsync(app.ApplicationServices);
        }

        /// <summary>
        /// 启动阶段结束，进入准备阶段
        /// </summary>
        /// <param name="app"></param>
        public static void 添加引导中间件(this IApplicationBuilder app)
        {
            这.检查不为空(app, nameof(app)); 
            StartupStarter starter = app.进行启动准备();
            starter.Start(app.ApplicationServices);
        }
        private static StartupStarter 进行启动准备(this IApplicationBuilder app)
        {
            // Preparation runs on the builder before the starter is resolved and started.
            app.ApplicationServices.GetRequiredService<IPrepared<IApplicationBuilder>>().Prepare(app);
            var starter = app.ApplicationServices.GetRequiredService<StartupStarter>();
            IHostApplicationLifetime applicationLifetime = app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>();
            // Stop runs when the host begins stopping, and Dispose runs only after the host has
            // stopped, so shutdown follows the host lifetime.
            applicationLifetime.ApplicationStopping.Register(starter.Stop);
            applicationLifetime.ApplicationStopped.Register(starter.Dispose);
            return starter;
        }
    }
}
