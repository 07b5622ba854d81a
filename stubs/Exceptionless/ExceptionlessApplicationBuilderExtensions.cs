// Stand-in for Exceptionless.AspNetCore's UseExceptionless: the Exceptionless server that receives error reports cannot be
// had here, so an unhandled exception of a request is reported to the application's log instead, then passed on unchanged.
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Exceptionless;

public static class ExceptionlessApplicationBuilderExtensions
{
    public static IApplicationBuilder UseExceptionless(this IApplicationBuilder app)
    {
        var logger = app.ApplicationServices.GetRequiredService<ILoggerFactory>().CreateLogger("Exceptionless");
        return app.Use(async (context, next) =>
        {
            try
            {
                await next(context);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unhandled exception submitted: {Method} {Path}", context.Request.Method, context.Request.Path);
                throw;
            }
        });
    }
}
