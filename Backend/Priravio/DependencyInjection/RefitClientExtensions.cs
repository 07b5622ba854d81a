using Microsoft.Extensions.DependencyInjection;
using Refit;

namespace Priravio.DependencyInjection;

/// <summary>
/// Registers a Refit client of an API with the class that stands beside it.
/// </summary>
internal static class RefitClientExtensions
{
    public static IHttpClientBuilder AddRefitClient<TApi, TClient>(IServiceCollection services, RefitSettings settings)
        where TApi : class where TClient : class
    {
        services.AddScoped<TClient>();
        return services.AddRefitClient<TApi>(settings);
    }
}
