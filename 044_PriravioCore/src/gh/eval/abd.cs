using System;
using Microsoft.Extensions.DependencyInjection;

internal class gh_eval_abd : gh_eval_abc
{
	public gh_eval_abd(IServiceProvider provider)
	{
		this.serviceProvider = provider;
	}

	public gh_eval_abb eval_gc()
	{
		return this.serviceProvider.eval_a();
	}

	readonly IServiceProvider serviceProvider;
}
