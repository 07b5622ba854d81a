using System.Collections.Generic;

/// <summary>
/// 把启动阶段解析到的服务整理为要执行的列表
/// </summary>
internal interface IStartupServiceListBuilder
{
	IReadOnlyList<StartupServiceEntry<TService>> BuildList<TService>(List<TService> services, bool distinct) where TService : class;
}
