using System.Threading.Tasks;

/// <summary>
/// 启动时异步初始化的服务
/// </summary>
internal interface IAsyncInitService
{
	Task InitAsync(IServiceScopeContext context);
}
