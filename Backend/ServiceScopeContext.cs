/*
 * Carries a service provider together with per-context items and a culture, creating a DI scope
 * lazily when no provider was supplied. A scope passed in, or one created on first access, is
 * disposed with the context; a provider passed in directly is not.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Globalization;
using System.Collections.Generic;

internal class ServiceScopeContext : IServiceScopeContext, IDisposable
{
    private readonly IServiceScopeFactory scopeFactory;
    private IServiceScope scope;
    /// <summary>
    /// Stays null until SetItems is called, because no constructor creates a dictionary.
    /// </summary>
    private IDictionary<object, object> items;
    private IServiceProvider serviceProvider;
    private Culture culture;
    private bool disposed;

    public ServiceScopeContext(IServiceScopeFactory scopeFactory)
    {
        this.scopeFactory = scopeFactory;
        SetCulture(Culture.Default);
    }

    public ServiceScopeContext(IServiceProvider serviceProvider, IServiceScopeFactory scopeFactory)
    {
        this.scopeFactory = scopeFactory;
        this.serviceProvider = serviceProvider;
        SetCulture(Culture.Default);
    }

    public ServiceScopeContext(IServiceScope scope, IServiceScopeFactory scopeFactory)
    {
        this.scope = scope;
        this.scopeFactory = scopeFactory;
        this.serviceProvider = scope.ServiceProvider;
        SetCulture(Culture.Default);
    }

    public IDictionary<object, object> GetItems() => items;

    public void SetItems(IDictionary<object, object> value) => items = value;

    public IServiceProvider GetServiceProvider()
    {
        // On the first call the context creates its own scope from the factory, and later calls
        // reuse that scope.
        if (this.serviceProvider == null)
        {
            this.scope = this.scopeFactory.CreateScope();
            this.serviceProvider = this.scope.ServiceProvider;
        }
        return this.serviceProvider;
    }

    /// <summary>
    /// The new context shares only the factory: its items are null, its culture is the default and
    /// it creates its own scope on first use.
    /// </summary>
    public IServiceScopeContext CreateContext() => new ServiceScopeContext(this.scopeFactory);

    public Culture GetCulture() => culture;

    public void SetCulture(Culture value) => culture = value;

    public void Dispose()
    {
        this.Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Only the held scope is released, and once the disposed flag is set, repeated calls do
        // nothing.
        if (disposing)
        {
            if (!this.disposed)
            {
                IServiceScope currentScope = this.scope;
                if (currentScope != null)
                {
                    currentScope.Dispose();
                }
                this.disposed = true;
            }
        }
    }
}
