using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Priravio.Startup.Mvc
{
    /// <summary>
    /// The last step of the HTTP pipeline: the modules' part of the pipeline (the root module maps the controllers).
    /// </summary>
    internal static class StartupPostProcessor
    {
        public static void PostProcess(IApplicationBuilder app)
        {
            app.ApplicationServices.GetService<AppStartup>()?.ConfigurePipeline(new PipelineServiceProvider(app));
        }
    }
}
