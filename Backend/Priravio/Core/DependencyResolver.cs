namespace Priravio.Core;

/// <summary>
/// The program's service provider, which StartupModule hands over at the start (<see cref="Initialize"/>).
/// </summary>
internal static class DependencyResolver
{
    public static IServiceProvider? ServiceProvider { get; private set; }

    public static void Initialize(IServiceProvider serviceProvider) => ServiceProvider = serviceProvider;
}
