using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

/// <summary>
/// Base of the program's hand-written API controllers: the request's services and a scope factory.
/// </summary>
internal abstract class AppControllerBase : ControllerBase
{
    protected AppControllerBase(IServiceProvider serviceProvider)
        : this(serviceProvider, serviceProvider.GetRequiredService<ILoggerFactory>())
    {
    }

    protected AppControllerBase(IServiceProvider serviceProvider, ILoggerFactory loggerFactory)
    {
        Services = serviceProvider;
        ScopeFactory = serviceProvider.GetRequiredService<IServiceScopeFactory>();
        Logger = loggerFactory.CreateLogger(GetType());
    }

    protected IServiceProvider Services { get; }

    protected IServiceScopeFactory ScopeFactory { get; }

    protected ILogger Logger { get; }
}
