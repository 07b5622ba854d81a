using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;

/// <summary>
/// 把启动阶段解析到的服务整理为要执行的列表：同一实现类型只执行一次（distinct），并记录各阶段的服务
/// </summary>
internal class StartupServiceListBuilder : IStartupServiceListBuilder
{
	private readonly ILogger<StartupServiceListBuilder> logger;

	public StartupServiceListBuilder(ILogger<StartupServiceListBuilder> logger)
	{
		this.logger = logger;
	}

	public IReadOnlyList<StartupServiceEntry<TService>> BuildList<TService>(List<TService> services, bool distinct) where TService : class
	{
		var items = services.Where(x => x != null).Select(x => new StartupServiceEntry<TService>(x.GetType(), x));
		if (distinct)
		{
			items = items.GroupBy(x => x.GetServiceType()).Select(x => x.First());
		}
		var list = items.ToList();
		logger.LogInformation("Startup services ({Phase}): {Services}", typeof(TService).Name,
			string.Join(", ", list.Select(x => x.GetServiceType().FullName)));
		return list;
	}
}
