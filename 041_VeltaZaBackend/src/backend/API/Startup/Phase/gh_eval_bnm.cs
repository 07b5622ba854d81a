using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

/// <summary>
/// 把启动阶段解析到的服务整理为要执行的列表：同一实现类型只执行一次（distinct），并记录各阶段的服务
/// </summary>
internal class gh_eval_bnm : gh_eval_bnl
{
	private readonly ILogger<gh_eval_bnm> logger;

	public gh_eval_bnm(ILogger<gh_eval_bnm> logger)
	{
		this.logger = logger;
	}

	public IReadOnlyList<gh_eval_bnn<TService>> eval_vu<TService>(List<TService> services, bool distinct) where TService : class
	{
		var items = services.Where(x => x != null).Select(x => new gh_eval_bnn<TService>(x.GetType(), x));
		if (distinct)
		{
			items = items.GroupBy(x => x.eval_d()).Select(x => x.First());
		}
		var list = items.ToList();
		logger.LogInformation("Startup services ({Phase}): {Services}", typeof(TService).Name,
			string.Join(", ", list.Select(x => x.eval_d().FullName)));
		return list;
	}
}
