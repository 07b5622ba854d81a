using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

internal static class ServiceScopeContextExtensions
{
	public static T eval_c<T>(this IServiceScopeContext context)
	{
		return context.eval_gg().GetService<T>();
	}

	public static T eval_b<T>(this IServiceScopeContext context)
	{
		return context.eval_gg().GetRequiredService<T>();
	}

	public static IServiceScopeFactory eval_b(this IServiceScopeContext context)
    {
        return context.eval_gg().GetRequiredService<IServiceScopeFactory>();
	}

	public static IServiceScope eval_a(this IServiceScopeContext context)
	{
		return context.eval_b().CreateScope();
	}

	public static IEnumerable<T> eval_a<T>(this IServiceScopeContext context)
	{
		return context.eval_gg().GetServices<T>();
	}

	public static IServiceScopeContext eval_a(this IServiceProvider provider)
	{
		return provider.GetRequiredService<IServiceScopeContext>();
	}

	public static IServiceScopeContext eval_a(this IServiceScope scope)
	{
		return scope.ServiceProvider.eval_a();
	}
}
