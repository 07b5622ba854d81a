/*
 * InstanceState is a TaskState with status type gh_eval_pe that adds a SourceId. Its copy
 * constructors pass the source to the base as gh_eval_ne for the counters, then copy Id and
 * SourceId.
 */
namespace gh;

internal class InstanceState : TaskState<gh_eval_pe>, gh_eval_ng, gh_eval_nh, gh_eval_ne
{
    public InstanceState(InstanceState instanceStatus) : base((gh_eval_ne) instanceStatus, instanceStatus.Status)
    {
        Id = instanceStatus.Id;
        SourceId = instanceStatus.SourceId;
    }

    public InstanceState(gh_eval_nh instanceStatus) : base((gh_eval_ne) instanceStatus, instanceStatus.Status)
    {
        Id = instanceStatus.Id;
        SourceId = instanceStatus.SourceId;
    }

    public InstanceState(string id, string sourceId, gh_eval_pe status) : base(id, status)
    {
        SourceId = sourceId;
    }

    public string SourceId { get; set; }
}
