/// <summary>
/// 一个已登记的后台任务：任务标识、结果类型、执行入口、选项、前置任务和运行跟踪
/// </summary>
internal abstract partial class ScheduledTask {
    protected ScheduledTask(TaskKey key, System.Type resultType, System.Delegate factory, TaskOptions options, TaskKey[] dependencies) {
        Key = key;
        ResultType = resultType;
        Factory = factory ?? throw new System.ArgumentNullException(nameof(factory));
        Options = options;
        Dependencies = dependencies;
        Tracker = new TaskTracker(key);
    }
    protected ScheduledTask(TaskKey key, System.Type resultType, System.Threading.Tasks.Task task, TaskOptions options, TaskKey[] dependencies) {
        Key = key;
        ResultType = resultType;
        Options = options;
        Dependencies = dependencies;
        Tracker = new TaskTracker(key);
        RunningTask = task ?? throw new System.ArgumentNullException(nameof(task));
    }
    public TaskKey Key { get; }
    public System.Type ResultType { get; }
    public System.Delegate Factory { get; }
    public TaskOptions Options { get; }
    public TaskKey[] Dependencies { get; }
    public TaskTracker Tracker { get; }
    public System.Threading.Tasks.Task RunningTask { get; protected set; }
    public abstract System.Threading.Tasks.Task Completion { get; }
    public virtual System.Threading.Tasks.Task Cancel() {
        Tracker.Owner.Cancel();
        return RunningTask ?? System.Threading.Tasks.Task.CompletedTask;
    }
}
