using System.Threading.Tasks;

/// <summary>
/// 启动时以 <typeparamref name="TContext"/> 初始化的服务
/// </summary>
internal interface gh_eval_bgt<TContext> where TContext : gh_eval_bgu
{
	Task eval_bz(TContext context);
}
