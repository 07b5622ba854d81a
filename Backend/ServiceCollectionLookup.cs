using Microsoft.Extensions.DependencyInjection;

// ReSharper disable once CheckNamespace
/// <summary>
/// Finds the instances registered in a service collection (singletons registered as instances).
/// </summary>
internal static class ServiceCollectionLookup
{
    /// <summary>The instance registered for <typeparamref name="T"/>, or null when there is none.</summary>
    public static T? FindInstance<T>(IServiceCollection services) where T : class
    {
        return (T?)services.FirstOrDefault(d => d.ServiceType == typeof(T))?.ImplementationInstance;
    }

    /// <summary>The instance registered for <typeparamref name="T"/>; throws when there is none.</summary>
    public static T GetInstance<T>(IServiceCollection services) where T : class
    {
        return FindInstance<T>(services)
            ?? throw new InvalidOperationException("Could not find singleton service: " + typeof(T).AssemblyQualifiedName);
    }
}
