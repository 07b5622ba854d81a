/*
 * Gives startup code a web host environment from a service collection, even before the host has
 * registered one.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;

namespace Priravio.AspNetCore.WebHost;

static class ServiceCollectionExtensions
{
    public static IWebHostEnvironment GetWebHostEnvironment(this IServiceCollection services)
    {
        var env = services.GetSingletonInstanceOrNull<IWebHostEnvironment>();
        if (env != null)
            return env;

        // Fallback when no instance is registered: EnvironmentName is Development and all other
        // properties stay null.
        return new MyWebHostEnvironment()
        {
            EnvironmentName = Environments.Development,
        };
    }
}

/// <summary>
/// Plain settable implementation of IWebHostEnvironment with no behaviour of its own.
/// </summary>
class MyWebHostEnvironment : IWebHostEnvironment
{
    public string EnvironmentName { get; set; }
    public string ApplicationName { get; set; }
    public string WebRootPath { get; set; }
    public IFileProvider WebRootFileProvider { get; set; }
    public string ContentRootPath { get; set; }
    public IFileProvider ContentRootFileProvider { get; set; }
}
