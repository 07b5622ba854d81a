using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Registers object holders (<see cref="gh_eval_aal{T}"/>) in a service collection.
/// </summary>
internal static class gh_eval_aaz
{
    /// <summary>Registers a holder of <paramref name="obj"/> as a singleton and returns it.</summary>
    public static gh_eval_aal<T> eval_a<T>(IServiceCollection services, T obj)
    {
        return Add(services, new gh_eval_aal<T>(obj));
    }

    /// <summary>Registers an empty holder of <typeparamref name="T"/> as a singleton and returns it.</summary>
    public static gh_eval_aal<T> eval_c<T>(IServiceCollection services)
    {
        return Add(services, new gh_eval_aal<T>());
    }

    private static gh_eval_aal<T> Add<T>(IServiceCollection services, gh_eval_aal<T> accessor)
    {
        services.AddSingleton(accessor);
        return accessor;
    }
}
