/// <summary>
/// 启动时同步初始化的服务
/// </summary>
internal interface gh_eval_bgp
{
	void b5(gh_eval_abb context);
}
