using VeltaZa;

/// <summary>
/// 跟踪一个后台任务的运行：任务所有者（取消、暂停和状态消息）、开始时间和完成时间
/// </summary>
internal sealed class TaskTracker : System.IDisposable {
    private readonly BackgroundTaskOwner owner;
    private System.IDisposable entered;

    private System.DateTime? startedAtUtc;

    public TaskTracker(TaskKey key) {
        owner = new BackgroundTaskOwner(key);
    }
    public BackgroundTaskOwner Owner => owner;
    /// <summary>
    /// 开始时间；设置时任务所有者进入运行阶段
    /// </summary>
    public System.DateTime? StartedAtUtc {
        get => startedAtUtc;
        set {
            startedAtUtc = value;
            entered ??= owner.Enter();
        }
    }
    public System.DateTime? CompletedAtUtc { get; private set; }
    public void MarkCompleted() {
        CompletedAtUtc = System.DateTime.UtcNow;
    }
    public void Dispose() {
        System.Threading.Interlocked.Exchange(ref entered, null)?.Dispose();
        owner.Dispose();
    }
}
