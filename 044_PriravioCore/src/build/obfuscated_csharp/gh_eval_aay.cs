using System.Linq;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Service-collection lookups.
/// </summary>
internal static class gh_eval_aay
{
    /// <summary>The singleton instance registered for <typeparamref name="T"/>, or default when there is none.</summary>
    public static T eval_b<T>(IServiceCollection services) where T : class
    {
        return (T)services.FirstOrDefault(d => d.ServiceType == typeof(T))?.ImplementationInstance;
    }
}
