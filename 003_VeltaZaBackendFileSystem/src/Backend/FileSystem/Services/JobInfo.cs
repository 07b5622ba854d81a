namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// Builds the identifier of a background task (<c>gh_eval_bfo</c>): its id and display name. A task source's jobs run when
/// the task runner starts them, so a scheduled job needs nothing more.
/// </summary>
internal class JobInfo
{
    private readonly string _id;
    private gh_eval_bfp _displayName;

    private JobInfo(string id)
    {
        _id = id;
    }

    public static JobInfo Create(string id) => new JobInfo(id);

    public JobInfo WithDisplayName(gh_eval_bfp displayName)
    {
        _displayName = displayName;
        return this;
    }

    public JobInfo Schedule() => this;

    public gh_eval_bfo Build() => new gh_eval_bfo(_id, _displayName);
}
