/*
 * Creates new dependency-injection scopes from the injected scope factory, and each call yields a
 * separate scope.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

internal class ServiceScopeCreator : eval_aky
{
    private readonly IServiceProvider _provider;
    private readonly IServiceScopeFactory _scopeFactory;

    public ServiceScopeCreator(IServiceProvider provider, IServiceScopeFactory factory)
    {
        _provider = provider;
        _scopeFactory = factory;
    }

    /// <summary>
    /// The returned scope is disposable and is not tracked here.
    /// </summary>
    public IServiceScope eval_hz()
    {
        return _scopeFactory.CreateScope();
    }
}
