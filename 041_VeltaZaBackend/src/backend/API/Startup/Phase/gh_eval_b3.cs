using System.Threading.Tasks;

/// <summary>
/// 应用启动初始化任务
/// </summary>
internal interface gh_eval_b3
{
	/// <summary>
	/// 启动初始化完成时结束的任务
	/// </summary>
	Task<gh_eval_go> eval_b4();
}
