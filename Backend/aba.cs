/*
 * Extension methods that reach services through a scope context's provider: optional and required
 * lookups, all registrations of a type, and new child scopes made by the registered scope factory.
 * The last two methods go the other way, resolving the scope context itself from a provider or
 * scope, so IServiceScopeContext must be registered there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

internal static class ServiceScopeContextExtensions
{
	public static T GetService<T>(this IServiceScopeContext context)
	{
		return context.GetServiceProvider().GetService<T>();
	}

	public static T GetRequiredService<T>(this IServiceScopeContext context)
	{
		// Throws when T has no registration.
		return context.GetServiceProvider().GetRequiredService<T>();
	}

	public static IServiceScopeFactory GetScopeFactory(this IServiceScopeContext context)
    {
        return context.GetServiceProvider().GetRequiredService<IServiceScopeFactory>();
	}

	public static IServiceScope CreateScope(this IServiceScopeContext context)
	{
		return context.GetScopeFactory().CreateScope();
	}

	public static IEnumerable<T> GetServices<T>(this IServiceScopeContext context)
	{
		return context.GetServiceProvider().GetServices<T>();
	}

	public static IServiceScopeContext GetServiceScopeContext(this IServiceProvider provider)
	{
		return provider.GetRequiredService<IServiceScopeContext>();
	}

	public static IServiceScopeContext GetServiceScopeContext(this IServiceScope scope)
	{
		return scope.ServiceProvider.GetServiceScopeContext();
	}
}
