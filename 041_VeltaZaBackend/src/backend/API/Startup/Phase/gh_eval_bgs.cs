using System.Threading.Tasks;

/// <summary>
/// 启动初始化之后执行的服务
/// </summary>
internal interface gh_eval_bgs
{
	Task eval_py(gh_eval_abb context);
}
