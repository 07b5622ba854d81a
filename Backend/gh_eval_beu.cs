internal partial class ScheduledTask<TResult> : ScheduledTask {
    public ScheduledTask(TaskKey key, System.Func<TaskContext, System.Threading.Tasks.Task<TResult>> factory, TaskOptions options, TaskKey[] dependencies) : base(key, typeof(TResult), factory, options, dependencies) {
        resultSource = new System.Threading.Tasks.TaskCompletionSource<TResult>();
    }
    public ScheduledTask(TaskKey key, System.Threading.Tasks.Task<TResult> task, TaskOptions options, TaskKey[] dependencies) : base(key, typeof(TResult), task, options, dependencies) {
        resultSource = TaskCompletionBridge.FromTask<TResult>(task);
    }
    public ScheduledTask(TaskKey key, System.Threading.Tasks.TaskCompletionSource<TResult> source, TaskOptions options, TaskKey[] dependencies) : base(key, typeof(TResult), source.Task, options, dependencies) {
        resultSource = source;
    }
    /// <summary>
    /// Completion exposes the result source rather than the running task, so Cancel can complete it
    /// as canceled before the work itself ends.
    /// </summary>
    public override System.Threading.Tasks.Task Completion => resultSource.Task;
    public override System.Threading.Tasks.Task Cancel() {
        // TrySetCanceled does nothing if the result was already set, so cancelling a finished task
        // leaves its result intact.
        resultSource?.TrySetCanceled();
        return base.Cancel();
    }
    public System.Threading.Tasks.Task<TResult> Start(TaskContext context) {
        // A repeated Start reuses the task already running and forwards it again instead of
        // invoking the factory a second time.
        if (RunningTask != null) {
            System.Threading.Tasks.Task<TResult> running = (System.Threading.Tasks.Task<TResult>)RunningTask;
            TaskCompletionBridge.Forward<TResult>(resultSource, running);
            return running;
        }
        Tracker.StartedAtUtc = System.DateTime.UtcNow;
        // The base type stores the factory untyped, so it is cast back to the typed delegate
        // before it is invoked.
        System.Threading.Tasks.Task<TResult> task = ((System.Func<TaskContext, System.Threading.Tasks.Task<TResult>>)Factory).Invoke(context);
        TaskCompletionBridge.Forward<TResult>(resultSource, task);
        // RunningTask is set only after forwarding, and any later Start takes the early branch
        // above.
        RunningTask = task;
        return task;
    }
}
