/*
 * StoredTaskState with gh_eval_pe status and a SourceId, copied along with Id and counters from a
 * gh_eval_nh source.
 */
namespace gh;

[gh_eval_bfc]
internal class StoredInstanceState : StoredTaskState<gh_eval_pe>, gh_eval_ng, gh_eval_nh, gh_eval_ne
{
    public StoredInstanceState()
    {
    }

    public StoredInstanceState(gh_eval_nh instanceStatus) : base((gh_eval_ne) instanceStatus, instanceStatus.Status)
    {
        Id = instanceStatus.Id;
        SourceId = instanceStatus.SourceId;
    }

    public string SourceId { get; set; }
}
