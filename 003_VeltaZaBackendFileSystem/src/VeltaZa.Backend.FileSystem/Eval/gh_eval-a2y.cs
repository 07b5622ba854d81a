namespace VeltaZa.Backend.FileSystem.Eval;

/// <summary>
///     The filter that decided an evaluation, together with its result.
/// </summary>
internal struct FilterMatch<TFilter>
{
    public readonly TFilter Filter;
    public readonly gh_eval_a23 Result;

    public FilterMatch(gh_eval_a23 result)
    {
        Filter = default(TFilter);
        Result = result;
    }

    public FilterMatch(TFilter filter, gh_eval_a23 result)
    {
        Filter = filter;
        Result = result;
    }
}
