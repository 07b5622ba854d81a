using System;

/// <summary>
/// 启动阶段要执行的一个服务：服务实例和它的实现类型
/// </summary>
internal class gh_eval_bnn<TService> where TService : class
{
	private readonly Type type;
	private readonly TService service;

	public gh_eval_bnn(Type type, TService service)
	{
		this.type = type;
		this.service = service;
	}

	public Type eval_d() => type;

	public TService eval_e() => service;
}
