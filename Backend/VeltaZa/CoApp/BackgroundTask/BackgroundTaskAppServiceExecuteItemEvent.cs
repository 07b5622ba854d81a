/*
 * A reusable event carrying one task item and its message. The notification payload is built once
 * in the constructor and refreshed in place by Update.
 */
namespace VeltaZa.CoApp.BackgroundTask;

internal class BackgroundTaskAppServiceExecuteItemEvent
{
    internal BackgroundTaskMessage TaskMessage;
    internal BackgroundTaskItem CoAppTaskItem;
    /// <summary>
    /// This array wraps the single _changeData instance, so every consumer of it sees whatever the
    /// latest Update wrote.
    /// </summary>
    internal readonly object[] NotifyAliveArgs;
    private readonly BackgroundTaskChangeData _changeData = new BackgroundTaskChangeData();

    public BackgroundTaskAppServiceExecuteItemEvent() {
        NotifyAliveArgs = new object[] { _changeData };
    }

    public void Update(BackgroundTaskItem taskItem, BackgroundTaskMessage message) {
        CoAppTaskItem = taskItem;
        var taskInfo = taskItem.TaskInfo;
        // The task info is copied to a local so it can be passed by in-reference to the change
        // data.
        _changeData.Update(in taskInfo, in message);
    }
}
