using System.Threading.Tasks;

/// <summary>
/// 启动初始化之前执行的服务
/// </summary>
internal interface gh_eval_bgq
{
	Task eval_pi(gh_eval_abb context);
}
