using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.Extensions;

/// <summary>
/// Activates the extensions: finds them (022's <see cref="ExtensionManager" />: the integrated extension directory and the
/// user extension directory) and lets each register its services (<see cref="ExtensionLoader" />).
/// </summary>
internal class ExtensionActivator
{
    public void Activate(IServiceCollection services, ILogger logger)
    {
        var extensions = new ExtensionManager().DefaultExtensions(services);
        new ExtensionLoader(extensions).Initialize(services, logger);
    }
}
