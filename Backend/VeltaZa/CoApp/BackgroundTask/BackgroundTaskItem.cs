using Priravio.CoApp.BackgroundTask;
using VeltaZa.Core;

namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// A background task as the task manager shows it: its identity, its state (read from its owner: entered, paused,
/// cancelled, exited; or the end the manager recorded), its times and its messages.
/// </summary>
internal class BackgroundTaskItem
{
    private readonly BackgroundTaskOwner _owner;
    private readonly BackgroundTaskInfo _taskInfo;
    private volatile bool _ended;
    private Exception? _exception;
    private DateTime? _endedTimeUtc;
    private BackgroundTaskMessage? _lastMessage;

    public BackgroundTaskItem(BackgroundTaskOwner owner) {
        _owner = owner;
        _taskInfo = owner.GetName();
        CreatedTimeUtc = DateTime.UtcNow;
        owner.StateChanged += OnOwnerStateChanged;
    }

    public event EventHandler<BackgroundTaskMessage>? MessageReceived;

    public BackgroundTaskInfo TaskInfo => _taskInfo;

    public string TaskId => _taskInfo.TaskId;

    public BackgroundTaskName TaskName => _taskInfo.TaskName;

    public DateTime CreatedTimeUtc { get; }

    public DateTime? StartedTimeUtc => _owner.EnteredTimeUtc;

    public DateTime? EndedTimeUtc => _endedTimeUtc ?? _owner.ExitedTimeUtc;

    public DateTime? LastAliveTimeUtc => _owner.LastAliveTimeUtc;

    public BackgroundTaskMessage? LastMessage => _lastMessage;

    public Exception? Exception => _exception;

    public bool IsEnded => _ended || _owner.ExitedTimeUtc != null;

    public BackgroundTaskState State {
        get {
            if (_ended) {
                if (_exception == null) {
                    return BackgroundTaskState.Completed;
                }
                return ExceptionCancellationEx.IsCanceled(_exception) ? BackgroundTaskState.Cancelled : BackgroundTaskState.Failed;
            }
            if (_owner.IsCancelled()) {
                return BackgroundTaskState.Cancelled;
            }
            if (_owner.ExitedTimeUtc != null) {
                return BackgroundTaskState.Completed;
            }
            if (_owner.IsPaused()) {
                return BackgroundTaskState.Paused;
            }
            return _owner.EnteredTimeUtc != null ? BackgroundTaskState.Running : BackgroundTaskState.Waiting;
        }
    }

    /// <summary>
    /// Records the task's end: completed when <paramref name="exception"/> is null, else cancelled or failed.
    /// </summary>
    public void End(Exception? exception) {
        if (_ended) {
            return;
        }
        _exception = exception;
        _endedTimeUtc = DateTime.UtcNow;
        _ended = true;
        _owner.StateChanged -= OnOwnerStateChanged;
        var message = exception == null
            ? new BackgroundTaskMessage(MessageLevel.Success, "Completed")
            : ExceptionCancellationEx.IsCanceled(exception)
                ? new BackgroundTaskMessage(MessageLevel.Warning, "Cancelled: " + exception.Message)
                : new BackgroundTaskMessage(MessageLevel.Error, exception.Message);
        OnMessage(in message);
    }

    private void OnOwnerStateChanged(object? sender, StatusItem state) {
        if (state.Name == null) {
            return;
        }
        var message = new BackgroundTaskMessage(ToMessageLevel(state.Kind), state.Name, state.Text, state.Value);
        OnMessage(in message);
    }

    private void OnMessage(in BackgroundTaskMessage message) {
        _lastMessage = message;
        MessageReceived?.Invoke(this, message);
    }

    internal static MessageLevel ToMessageLevel(TaskMessageLevel level) {
        switch (level) {
            case TaskMessageLevel.Warning: return MessageLevel.Warning;
            case TaskMessageLevel.Error: return MessageLevel.Error;
            case TaskMessageLevel.Critical: return MessageLevel.Critical;
            default: return MessageLevel.Information;
        }
    }

    public override string ToString() {
        return $"{{ TaskId = {TaskId}, TaskName = {TaskName}, State = {State} }}";
    }
}
