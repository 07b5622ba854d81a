/*
 * Runs the extension activator during module service configuration, handing it the context's
 * service collection and a logger named "ExtensionActivator".
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using Priravio.Logging;

internal class ExtensionActivatorModule : ModuleBase
{
    private ExtensionActivator _activator;
    private readonly IInitLoggerProvider _loggerProvider;

    public ExtensionActivatorModule(ExtensionActivator activator, IInitLoggerProvider loggerProvider)
    {
        _activator = activator;
        _loggerProvider = loggerProvider;
        // Debug-only check that the injected provider is a WrappedInitLoggerProvider.
        Assertion.Debug(loggerProvider is WrappedInitLoggerProvider, null, "loggerProvider is WrappedInitLoggerProvider");
    }

    public override void ConfigureServices(ModuleConfigurationContext context)
    {
        // Base configuration runs before the activator sees the services.
        base.ConfigureServices(context);
        ILogger logger = _loggerProvider.CreateLogger("ExtensionActivator");
        IServiceCollection services = context.GetServices();
        _activator.Activate(services, logger);
    }
}
