using VeltaZa.CoApp.BackgroundTask;

namespace Priravio.CoApp.BackgroundTask;

/// <summary>
/// A background task was removed from the manager's list (a new run of the same task took its place).
/// </summary>
internal class BackgroundTaskRemovedEventArgs : EventArgs
{
    public BackgroundTaskRemovedEventArgs(BackgroundTaskCreatedEventArgs createdArgs) {
        CreatedArgs = createdArgs;
    }

    public BackgroundTaskCreatedEventArgs CreatedArgs { get; }
}
