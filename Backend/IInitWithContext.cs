using System.Threading.Tasks;

/// <summary>
/// 启动时以 <typeparamref name="TContext"/> 初始化的服务
/// </summary>
internal interface IInitWithContext<TContext> where TContext : IInitContext
{
	Task InitAsync(TContext context);
}
