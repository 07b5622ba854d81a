using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrasaTec.Backend.Application.Host;

/// <summary>
/// 应用启动的全局上下文：启动前需等待的前置任务，以及启动初始化完成时结束的任务
/// </summary>
internal class ApplicationStartupContext
{
    public static readonly ApplicationStartupContext Instance = new ApplicationStartupContext();

    private readonly List<Task> pendingTasks = new List<Task>();

    /// <summary>
    /// 启动初始化的结果
    /// </summary>
    public readonly TaskCompletionSource<TaskErrorAuditLog> StartupResult = new TaskCompletionSource<TaskErrorAuditLog>();

    /// <summary>
    /// 获取尚未完成的前置任务
    /// </summary>
    public List<Task> GetPendingTasks()
    {
        lock (pendingTasks)
        {
            return pendingTasks.Where(x => !x.IsCompleted).ToList();
        }
    }
}
