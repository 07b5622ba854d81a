using System;
using System.Threading.Tasks;
using VeltaZa.Backend.Application.Startup;

/// <summary>
/// 应用启动引导：等待数据存储的引导结束
/// </summary>
internal class BootCompletionAwaiter
{
    private readonly HostInitializationTracker tracker;

    public BootCompletionAwaiter(HostInitializationTracker tracker)
    {
        this.tracker = tracker;
    }

    /// <summary>
    /// 等待引导结束；引导失败时抛出异常
    /// </summary>
    public async Task WaitForBootAsync()
    {
        var result = await tracker.BootTask;
        if (!result.IsSuccess)
        {
            throw new InvalidOperationException($"Boot failed: {result}");
        }
    }
}
