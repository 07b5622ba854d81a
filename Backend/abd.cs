/*
 * Returns the scope context resolved from the provider it was built with, looking it up again on
 * each call.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

internal class ServiceScopeContextAccessor : IServiceScopeContextAccessor
{
	public ServiceScopeContextAccessor(IServiceProvider provider)
	{
		this.serviceProvider = provider;
	}

	public IServiceScopeContext GetContext()
	{
		return this.serviceProvider.GetServiceScopeContext();
	}

	readonly IServiceProvider serviceProvider;
}
