using System;
using Microsoft.Extensions.DependencyInjection;

internal class ServiceScopeContextAccessor : IServiceScopeContextAccessor
{
	public ServiceScopeContextAccessor(IServiceProvider provider)
	{
		this.serviceProvider = provider;
	}

	public IServiceScopeContext eval_gc()
	{
		return this.serviceProvider.eval_a();
	}

	readonly IServiceProvider serviceProvider;
}
