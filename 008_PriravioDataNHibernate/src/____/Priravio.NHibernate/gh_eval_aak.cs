using System.Linq;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Reads objects that were put into an <see cref="IServiceCollection" /> as ready instances (such as the Windsor container
/// the host adds before the modules register their services).
/// </summary>
internal static class gh_eval_aak
{
    /// <summary>
    /// The instance registered for <typeparamref name="T" /> as a singleton object, or <see langword="null" /> when there is none
    /// (or it is registered with a type or a factory instead).
    /// </summary>
    public static T eval_a<T>(IServiceCollection services) where T : class
    {
        return services.LastOrDefault(d => d.ServiceType == typeof(T) && !d.IsKeyedService)?.ImplementationInstance as T;
    }
}
