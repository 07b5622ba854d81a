using System.Diagnostics;
using System.Linq;
using VeltaZa.Backend.FileSystem.Search.Argument;

/// <summary>
/// A search's context (gh_eval_arb): the query it runs for, the page it asks, the engines it asks and the watch of its
/// time.
/// </summary>
internal class FileSearchContext : ISearchPagingContext
{
    private const int DefaultTakeCount = 20;

    private readonly Stopwatch _watch = new();

    public FileSearchContext(PagedQuery query)
    {
        Query = query;
    }

    public PagedQuery Query { get; }

    public Stopwatch GetStopwatch()
    {
        return _watch;
    }

    /// <summary>The engines the query asks (Default: all).</summary>
    public SearchEngineSource GetSearchEngines()
    {
        return Query.SearchEngineSources?.Aggregate(SearchEngineSource.Default, (all, source) => all | source) ?? SearchEngineSource.Default;
    }

    /// <summary>The page the query asks (the first 20 when it asks none).</summary>
    public Priravio.Collections.Pagination.Pagination GetPagination()
    {
        var pagination = Query.Pagination;
        return new Priravio.Collections.Pagination.Pagination(pagination?.SkipCount ?? 0, pagination?.TakeCount > 0 ? pagination.TakeCount : DefaultTakeCount);
    }
}
