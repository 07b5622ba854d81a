namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A query of a volume search: its filter, and the query it was made from.
/// </summary>
internal class gh_eval_kb
{
    private readonly gh_eval_lp _filter;

    public gh_eval_kb(gh_eval_lp filter, gh_eval_kb source)
    {
        _filter = filter;
        Source = source;
    }

    public gh_eval_kb Source { get; }

    public gh_eval_lp GetFilter() => _filter;
}
