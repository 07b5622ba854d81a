namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// The background task a change detection runs in (<see cref="IFileSystemChangeDetectRunner"/>): its owner (cancel, pause, log).
/// </summary>
internal class TaskExecutionContext
{
    public TaskExecutionContext(gh_eval_be0 owner)
    {
        Owner = owner;
    }

    public gh_eval_be0 Owner { get; }
}
