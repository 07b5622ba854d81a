namespace Priravio.Modularity;

/// <summary>
///     Handed to each module once the program's service provider is built.
/// </summary>
public class ApplicationInitializationContext
{
    public ApplicationInitializationContext(IServiceProvider serviceProvider)
    {
        ServiceProvider = serviceProvider;
    }

    public IServiceProvider ServiceProvider { get; }

    public IServiceProvider GetServiceProvider() => ServiceProvider;
}
