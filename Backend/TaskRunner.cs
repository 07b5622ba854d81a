using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Priravio.CoApp.BackgroundTask;
using VeltaZa.CoApp.BackgroundTask;
using VeltaZa;
using VeltaZa.Core;

/// <summary>
/// 后台任务管理器：登记并运行后台任务（等待其前置任务），记录任务的状态消息和结束；列出任务及其状态
/// </summary>
internal partial class TaskRunner : System.IDisposable, IBackgroundTaskManager {
    private static readonly MethodInfo ScheduleMethod =
        typeof(TaskRunner).GetMethod(nameof(Schedule), BindingFlags.Instance | BindingFlags.NonPublic);

    private readonly Dictionary<string, RunningEntry> running = new Dictionary<string, RunningEntry>();
    private readonly System.Threading.CancellationTokenSource stopping = new System.Threading.CancellationTokenSource();
    // 任务列表（按登记顺序）：运行中和已结束的任务；同一任务再次运行时替换旧的一项
    private readonly List<BackgroundTaskCreatedEventArgs> tasks = new List<BackgroundTaskCreatedEventArgs>();

    public TaskRunner(System.IServiceProvider services, ILogger<TaskRunner> logger) {
        Services = services;
        Logger = logger;
        TaskFinished += OnTaskFinished;
    }

    public System.IServiceProvider Services { get; }

    public ILogger Logger { get; }

    public event System.EventHandler<TaskFinishedEventArgs> TaskFinished;

    public event System.EventHandler<BackgroundTaskCreatedEventArgs> TaskCreated;

    public event System.EventHandler<BackgroundTaskRemovedEventArgs> TaskRemoved;

    /// <summary>
    /// 列出任务（运行中的和已结束的）及其状态
    /// </summary>
    public IReadOnlyList<BackgroundTaskItem> GetTasks() {
        lock (tasks) {
            return tasks.Select(x => x.TaskItem).ToArray();
        }
    }

    /// <summary>
    /// 运行一个后台任务，返回任务结束时完成的 Task
    /// </summary>
    public System.Threading.Tasks.Task RunAsync(ITaskOperation task, System.Type resultType) {
        try {
            return (System.Threading.Tasks.Task)ScheduleMethod.MakeGenericMethod(resultType).Invoke(this, new object[] { task });
        } catch (TargetInvocationException ex) when (ex.InnerException != null) {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            throw;
        }
    }

    /// <summary>
    /// 等待所有正在运行的任务结束
    /// </summary>
    public System.Threading.Tasks.Task WaitForRunningTasksAsync() {
        System.Threading.Tasks.Task[] completions;
        lock (running) {
            completions = running.Values.Select(x => x.Completion).ToArray();
        }
        return System.Threading.Tasks.Task.WhenAll(completions);
    }

    private System.Threading.Tasks.Task<TResult> Schedule<TResult>(ITaskOperation task) {
        var scheduled = new ScheduledTask<TResult>(task.GetTaskDescriptor(),
            context => (System.Threading.Tasks.Task<TResult>)task.ExecuteAsync(context),
            new TaskOptions(), task.GetDependencies());
        return Run(scheduled);
    }

    private System.Threading.Tasks.Task<TResult> Run<TResult>(ScheduledTask<TResult> task) {
        var taskId = task.Key.TaskId;
        var entry = new RunningEntry(task);
        lock (running) {
            if (running.ContainsKey(taskId)) {
                throw new System.InvalidOperationException($"Background task '{taskId}' is already running");
            }
            running[taskId] = entry;
        }
        var owner = task.Tracker.Owner;
        owner.StateChanged += OnTaskStateChanged;
        entry.Item = new BackgroundTaskItem(owner);
        AddItem(new BackgroundTaskCreatedEventArgs(entry.Item));
        var registration = stopping.Token.Register(() => CancelOwner(owner));
        Logger.LogInformation("Background task {TaskId} ({TaskName}) started", taskId, task.Key.GetDisplayName());
        var execution = ExecuteAsync(task);
        entry.Execution = execution;
        execution.ContinueWith(_ => registration.Dispose(), System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
        return execution;
    }

    private void AddItem(BackgroundTaskCreatedEventArgs created) {
        BackgroundTaskCreatedEventArgs replaced = null;
        lock (tasks) {
            var index = tasks.FindIndex(x => x.TaskItem.TaskId == created.TaskItem.TaskId);
            if (index >= 0) {
                replaced = tasks[index];
                tasks.RemoveAt(index);
            }
            tasks.Add(created);
        }
        if (replaced != null) {
            TaskRemoved?.Invoke(this, new BackgroundTaskRemovedEventArgs(replaced));
        }
        TaskCreated?.Invoke(this, created);
    }

    internal bool TryGetRunning(string taskId, out RunningEntry entry) {
        lock (running) {
            return running.TryGetValue(taskId, out entry);
        }
    }

    private void Release(ScheduledTask task) {
        lock (running) {
            if (running.TryGetValue(task.Key.TaskId, out var entry) && entry.Task == task) {
                running.Remove(task.Key.TaskId);
            }
        }
    }

    private static void CancelOwner(BackgroundTaskOwner owner) {
        if (owner.IsDisposed) {
            return;
        }
        try {
            owner.Cancel("Background task manager stopped");
        } catch (System.ObjectDisposedException) {
        }
    }

    private void OnTaskStateChanged(object sender, StatusItem state) {
        if (state.Name == null) {
            return;
        }
        var owner = (BackgroundTaskOwner)sender;
        Logger.Log(ToLogLevel(state.Kind), "Background task {TaskId}: {Message}", owner.GetTaskId(), state.Name);
    }

    private void OnTaskFinished(object sender, TaskFinishedEventArgs e) {
        if (TryGetRunning(e.Task.Key.TaskId, out var entry) && entry.Task == e.Task) {
            entry.Item?.End(e.Exception);
        }
        if (e.Exception == null) {
            Logger.LogInformation("Background task {TaskId} completed", e.Task.Key.TaskId);
        } else if (ExceptionCancellationEx.IsCanceled(e.Exception)) {
            Logger.LogInformation("Background task {TaskId} cancelled", e.Task.Key.TaskId);
        } else {
            Logger.LogError(e.Exception, "Background task {TaskId} failed: {Message}", e.Task.Key.TaskId, e.Exception.Message);
        }
    }

    private static LogLevel ToLogLevel(TaskMessageLevel level) {
        switch (level) {
            case TaskMessageLevel.Trace: return LogLevel.Trace;
            case TaskMessageLevel.Debug: return LogLevel.Debug;
            case TaskMessageLevel.Warning: return LogLevel.Warning;
            case TaskMessageLevel.Error: return LogLevel.Error;
            case TaskMessageLevel.Critical: return LogLevel.Critical;
            default: return LogLevel.Information;
        }
    }

    public void Dispose() {
        stopping.Cancel();
        stopping.Dispose();
    }

    /// <summary>
    /// 一个正在运行的任务
    /// </summary>
    internal sealed class RunningEntry {
        public RunningEntry(ScheduledTask task) {
            Task = task;
        }
        public ScheduledTask Task { get; }
        /// <summary>
        /// 任务在任务列表中的一项（状态和消息）
        /// </summary>
        public BackgroundTaskItem Item { get; set; }
        /// <summary>
        /// 任务的执行（结束时任务已登记结束并释放）
        /// </summary>
        public System.Threading.Tasks.Task Execution { get; set; }
        public System.Threading.Tasks.Task Completion => Execution ?? Task.Completion;
    }
}
