using VeltaZa.Core;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// Builds the identifier of a background task (<c>TaskIdentifier</c>): its id and display name. A task source's jobs run when
/// the task runner starts them, so a scheduled job needs nothing more.
/// </summary>
internal class JobInfo
{
    private readonly string _id;
    private TaskName _displayName;

    private JobInfo(string id)
    {
        _id = id;
    }

    public static JobInfo Create(string id) => new JobInfo(id);

    public JobInfo WithDisplayName(TaskName displayName)
    {
        _displayName = displayName;
        return this;
    }

    public JobInfo Schedule() => this;

    public TaskIdentifier Build() => new TaskIdentifier(_id, _displayName);
}
