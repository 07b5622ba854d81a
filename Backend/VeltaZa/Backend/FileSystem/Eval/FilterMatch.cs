namespace VeltaZa.Backend.FileSystem.Eval;

/// <summary>
///     The filter that decided an evaluation, together with its result.
/// </summary>
internal struct FilterMatch<TFilter>
{
    public readonly TFilter Filter;
    public readonly FilterResult Result;

    public FilterMatch(FilterResult result)
    {
        Filter = default(TFilter);
        Result = result;
    }

    public FilterMatch(TFilter filter, FilterResult result)
    {
        Filter = filter;
        Result = result;
    }
}
