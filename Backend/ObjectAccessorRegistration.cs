using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers object holders (<see cref="ObjectAccessor{T}"/>) in a service collection.
/// </summary>
internal static class ObjectAccessorRegistration
{
    /// <summary>Registers a holder of <paramref name="obj"/> as a singleton and returns it.</summary>
    public static ObjectAccessor<T> AddObjectAccessor<T>(IServiceCollection services, T obj)
    {
        return Add(services, new ObjectAccessor<T>(obj));
    }

    /// <summary>Registers an empty holder of <typeparamref name="T"/> as a singleton and returns it.</summary>
    public static ObjectAccessor<T> AddObjectAccessor<T>(IServiceCollection services)
    {
        return Add(services, new ObjectAccessor<T>());
    }

    private static ObjectAccessor<T> Add<T>(IServiceCollection services, ObjectAccessor<T> accessor)
    {
        services.AddSingleton(accessor);
        return accessor;
    }
}
