using Microsoft.AspNetCore.Builder;

namespace Priravio.Startup.Mvc
{
    /// <summary>
    /// The last step of the HTTP pipeline: maps the endpoints of the controllers.
    /// </summary>
    internal static class StartupPostProcessor
    {
        public static void PostProcess(IApplicationBuilder app)
        {
            app.UseEndpoints(endpoints => endpoints.MapControllers());
        }
    }
}
