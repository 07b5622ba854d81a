using System.Diagnostics;

/// <summary>
/// A search's context as the search result composer (gpm.cs SearchResultComposer) reads it: the watch of its time
/// (<see cref="eval_m"/>) and the page it asks (<see cref="eval_o"/>). The search context gh_eval_arb is one.
/// </summary>
internal interface ISearchPagingContext
{
    Stopwatch eval_m();

    gh_eval_aca eval_o();
}
