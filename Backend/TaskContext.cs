using VeltaZa;

/// <summary>
/// 后台任务执行时的上下文：任务范围内的服务、日志和任务所有者
/// </summary>
internal class TaskContext {
    private readonly TaskTracker tracker;
    public TaskContext(System.IServiceProvider services, Microsoft.Extensions.Logging.ILogger logger, TaskTracker tracker) {
        Services = services;
        Logger = logger;
        this.tracker = tracker;
    }
    public System.IServiceProvider Services { get; }
    public Microsoft.Extensions.Logging.ILogger Logger { get; }
    public BackgroundTaskOwner GetOwner() => tracker.Owner;
    /// <summary>The task's owner: its cancellation, stop state and log.</summary>
    public BackgroundTaskOwner Job => tracker.Owner;
    public System.Threading.CancellationToken StoppingToken => tracker.Owner.GetCancellationToken();
}
