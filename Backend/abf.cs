/*
 * Creates a new DI scope and resolves that scope's context. If the lookup throws, the scope is
 * disposed before rethrowing; otherwise it stays open and is reached only through the returned
 * context.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

internal class ServiceScopeContextFactory : IServiceScopeContextFactory
{
	readonly IServiceScopeFactory scopeFactory;

	public ServiceScopeContextFactory(IServiceScopeFactory factory)
	{
		this.scopeFactory = factory;
	}

	public IServiceScopeContext CreateContext()
	{
        IServiceScope serviceScope = this.scopeFactory.CreateScope();
		IServiceScopeContext result;
		try
		{
			result = ServiceLookupHelper.GetRequiredService<IServiceScopeContext>(serviceScope);
		}
        catch (Exception)
		{
            serviceScope.Dispose();
			throw;
		}
		return result;
	}
}
