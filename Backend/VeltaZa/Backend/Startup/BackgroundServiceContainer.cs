using System.Threading;
using VeltaZa.CoApp.BackgroundTask;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// 应用的后台服务：登记的后台任务所有者随应用停止而取消
/// </summary>
internal class BackgroundServiceContainer
{
    private readonly CancellationTokenSource stopping = new CancellationTokenSource();
    private readonly List<BackgroundTaskItem> tasks = new List<BackgroundTaskItem>();

    /// <summary>
    /// 登记后台任务所有者：应用停止时取消它
    /// </summary>
    public void Register(BackgroundTaskOwner owner)
    {
        stopping.Token.Register(owner.Cancel);
        lock (tasks)
        {
            tasks.Add(new BackgroundTaskItem(owner));
        }
    }

    /// <summary>
    /// 登记的后台任务（如启动初始化）及其状态
    /// </summary>
    public IReadOnlyList<BackgroundTaskItem> GetTasks()
    {
        lock (tasks)
        {
            return tasks.ToArray();
        }
    }

    /// <summary>
    /// 应用停止时取消的令牌
    /// </summary>
    public CancellationToken GetStoppingToken() => stopping.Token;

    /// <summary>
    /// 停止：取消全部后台任务
    /// </summary>
    public void Stop()
    {
        if (!stopping.IsCancellationRequested)
        {
            stopping.Cancel();
        }
    }
}
