namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// The background task a change detection runs in (<see cref="IFileSystemChangeDetectRunner"/>): its owner (cancel, pause, log).
/// </summary>
internal class TaskExecutionContext
{
    public TaskExecutionContext(BackgroundTaskOwner owner)
    {
        Owner = owner;
    }

    public BackgroundTaskOwner Owner { get; }
}
