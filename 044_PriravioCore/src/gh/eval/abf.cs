using System;
using Microsoft.Extensions.DependencyInjection;

internal class gh_eval_abf : gh_eval_abe
{
	readonly IServiceScopeFactory scopeFactory;

	public gh_eval_abf(IServiceScopeFactory factory)
	{
		this.scopeFactory = factory;
	}

	public gh_eval_abb eval_gd()
	{
        IServiceScope serviceScope = this.scopeFactory.CreateScope();
		gh_eval_abb result;
		try
		{
			result = gh_eval_aak.eval_b<gh_eval_abb>(serviceScope);
		}
        catch (Exception)
		{
            serviceScope.Dispose();
			throw;
		}
		return result;
	}
}
