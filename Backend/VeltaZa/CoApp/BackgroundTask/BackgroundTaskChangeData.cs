/*
 * Task-progress data for the frontend. It extends message info with the task id and task name.
 */
using System.Runtime.CompilerServices;

namespace VeltaZa.CoApp.BackgroundTask;

[ExportTarget("Frontend")]
[TransferObject]
internal class BackgroundTaskChangeData : BackgroundTaskMessageInfo
{
    private string _taskId;
    private BackgroundTaskName _taskName;

    public BackgroundTaskChangeData() {
    }

    /// <summary>
    /// This constructor fills all fields at once, the same way a reused instance is refreshed
    /// through Update.
    /// </summary>
    public BackgroundTaskChangeData(BackgroundTaskInfo taskInfo, in BackgroundTaskMessage message) {
        Update(in taskInfo, in message);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(in BackgroundTaskInfo taskInfo, in BackgroundTaskMessage message) {
        TaskId = taskInfo.TaskId;
        TaskName = taskInfo.TaskName;
        Update(in message);
    }

    public override string ToString() {
        // The level is printed under the MessageType key, which matches the frontend-facing
        // property name.
        return $"{{ TaskId = {TaskId}, TaskName = {TaskName}, Message = {Message}, MessageType = {MessageLevel} }}";
    }

    public string TaskId {
        get => _taskId;
        set => _taskId = value;
    }

    public BackgroundTaskName TaskName {
        get => _taskName;
        set => _taskName = value;
    }
}
