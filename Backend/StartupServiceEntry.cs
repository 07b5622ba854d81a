using System;

/// <summary>
/// 启动阶段要执行的一个服务：服务实例和它的实现类型
/// </summary>
internal class StartupServiceEntry<TService> where TService : class
{
	private readonly Type type;
	private readonly TService service;

	public StartupServiceEntry(Type type, TService service)
	{
		this.type = type;
		this.service = service;
	}

	public Type GetServiceType() => type;

	public TService GetService() => service;
}
