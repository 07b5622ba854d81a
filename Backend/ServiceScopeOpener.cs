using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// The scope factory the search result composer (gpm.cs SearchResultComposer) opens its per-batch scope with
/// (<see cref="CreateScope"/>: a new service scope of the program's container).
/// </summary>
internal class ServiceScopeOpener
{
    private readonly IServiceScopeFactory _scopeFactory;

    public ServiceScopeOpener(IServiceScopeFactory scopeFactory)
    {
        _scopeFactory = scopeFactory;
    }

    public IServiceScope CreateScope()
    {
        return _scopeFactory.CreateScope();
    }
}
