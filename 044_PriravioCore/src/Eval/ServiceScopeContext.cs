using System;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Globalization;
using System.Collections.Generic;

internal class ServiceScopeContext : IServiceScopeContext, IDisposable
{
    private readonly IServiceScopeFactory scopeFactory;
    private IServiceScope scope;
    private IDictionary<object, object> items;
    private IServiceProvider serviceProvider;
    private Culture culture;
    private bool disposed;

    public ServiceScopeContext(IServiceScopeFactory scopeFactory)
    {
        this.scopeFactory = scopeFactory;
        eval_gj(Culture.Default);
    }

    public ServiceScopeContext(IServiceProvider serviceProvider, IServiceScopeFactory scopeFactory)
    {
        this.scopeFactory = scopeFactory;
        this.serviceProvider = serviceProvider;
        eval_gj(Culture.Default);
    }

    public ServiceScopeContext(IServiceScope scope, IServiceScopeFactory scopeFactory)
    {
        this.scope = scope;
        this.scopeFactory = scopeFactory;
        this.serviceProvider = scope.ServiceProvider;
        eval_gj(Culture.Default);
    }

    public IDictionary<object, object> eval_ge() => items;

    public void eval_gf(IDictionary<object, object> value) => items = value;

    public IServiceProvider eval_gg()
    {
        if (this.serviceProvider == null)
        {
            this.scope = this.scopeFactory.CreateScope();
            this.serviceProvider = this.scope.ServiceProvider;
        }
        return this.serviceProvider;
    }

    public IServiceScopeContext eval_gh() => new ServiceScopeContext(this.scopeFactory);

    public Culture eval_gi() => culture;

    public void eval_gj(Culture value) => culture = value;

    public void Dispose()
    {
        this.eval_a(true);
    }

    protected virtual void eval_a(bool disposing)
    {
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
