using VeltaZa.CoApp.BackgroundTask;

namespace Priravio.CoApp.BackgroundTask;

/// <summary>
/// A background task was created.
/// </summary>
internal class BackgroundTaskCreatedEventArgs : EventArgs
{
    public BackgroundTaskCreatedEventArgs(BackgroundTaskItem taskItem) {
        TaskItem = taskItem;
    }

    public BackgroundTaskItem TaskItem { get; }
}
