using VeltaZa.CoApp.BackgroundTask;

namespace Priravio.CoApp.BackgroundTask;

/// <summary>
/// The background-task manager: the tasks it runs (with their states) and the events of their creation and removal.
/// </summary>
internal interface IBackgroundTaskManager
{
    event EventHandler<BackgroundTaskCreatedEventArgs> TaskCreated;

    event EventHandler<BackgroundTaskRemovedEventArgs> TaskRemoved;

    IReadOnlyList<BackgroundTaskItem> GetTasks();
}
