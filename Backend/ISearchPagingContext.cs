using System.Diagnostics;

/// <summary>
/// A search's context as the search result composer (gpm.cs SearchResultComposer) reads it: the watch of its time
/// (<see cref="GetStopwatch"/>) and the page it asks (<see cref="GetPagination"/>). The search context gh_eval_arb is one.
/// </summary>
internal interface ISearchPagingContext
{
    Stopwatch GetStopwatch();

    Priravio.Collections.Pagination.Pagination GetPagination();
}
