/// <summary>
/// A query text group (gh_eval_j2): its items.
/// </summary>
internal class gh_eval_j2
{
    public gh_eval_j2(gh_eval_j6[] items)
    {
        Items = items;
    }

    public gh_eval_j6[] Items { get; }
}
