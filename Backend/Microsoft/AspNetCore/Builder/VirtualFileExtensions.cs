/*
 * Adds the static file middleware to the app pipeline and returns the same builder. When a
 * callback is given, it first changes the StaticFileOptions instance resolved from the service
 * container.
 */
namespace Microsoft.AspNetCore.Builder
{
    using System;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Options;

    internal static class VirtualFileExtensions
    {
        [System.ObsoleteAttribute("Use UseStaticFiles() instead. UseVirtualFiles is not needed anymore.")]
        public static IApplicationBuilder UseVirtualFiles(this IApplicationBuilder app, Action<StaticFileOptions> configFiles = null)
        {
            if (configFiles != null)
            {
                // The options are changed before UseStaticFiles is called, so the middleware is
                // added with the options already adjusted.
                configFiles(app.ApplicationServices.GetRequiredService<IOptions<StaticFileOptions>>().Value);
                app.UseStaticFiles();

                return app;
            }

            return app.UseStaticFiles();
        }
    }
}
