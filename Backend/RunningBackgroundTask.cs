using System.Threading.Tasks;

/// <summary>
/// 一个已开始运行的后台任务：任务和它的执行
/// </summary>
internal class RunningBackgroundTask
{
    public ITaskOperation Operation;

    public Task Execution;
}
