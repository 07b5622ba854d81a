using System.Threading.Tasks;

/// <summary>
/// 启动时异步初始化的服务
/// </summary>
internal interface gh_eval_bgr
{
	Task eval_bn(gh_eval_abb context);
}
