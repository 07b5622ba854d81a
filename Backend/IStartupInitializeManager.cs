using System.Threading.Tasks;
using DrasaTec.Backend.Application.Host;

/// <summary>
/// 应用启动初始化任务
/// </summary>
internal interface IStartupInitializeManager
{
	/// <summary>
	/// 启动初始化完成时结束的任务
	/// </summary>
	Task<TaskErrorAuditLog> WaitForStartupAsync();
}
