/// <summary>
/// 后台任务结束（完成或失败）
/// </summary>
internal class TaskFinishedEventArgs : System.EventArgs {
    public TaskFinishedEventArgs(ScheduledTask task, object result, System.Exception exception) {
        Task = task;
        Result = result;
        Exception = exception;
    }
    public ScheduledTask Task { get; }
    public object Result { get; }
    public System.Exception Exception { get; }
}
