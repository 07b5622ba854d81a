using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;

internal static class gh_eval_aba
{
	public static T eval_c<T>(this gh_eval_abb context)
	{
		return context.eval_gg().GetService<T>();
	}

	public static T eval_b<T>(this gh_eval_abb context)
	{
		return context.eval_gg().GetRequiredService<T>();
	}

	public static IServiceScopeFactory eval_b(this gh_eval_abb context)
    {
        return context.eval_gg().GetRequiredService<IServiceScopeFactory>();
	}

	public static IServiceScope eval_a(this gh_eval_abb context)
	{
		return context.eval_b().CreateScope();
	}

	public static IEnumerable<T> eval_a<T>(this gh_eval_abb context)
	{
		return context.eval_gg().GetServices<T>();
	}

	public static gh_eval_abb eval_a(this IServiceProvider provider)
	{
		return provider.GetRequiredService<gh_eval_abb>();
	}

	public static gh_eval_abb eval_a(this IServiceScope scope)
	{
		return scope.ServiceProvider.eval_a();
	}
}
