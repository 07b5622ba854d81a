using System.Linq;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.FileSystem.Searching;

/// <summary>
/// The last step of the search result composer (gpm.cs SearchResultComposer): each result of the page named with the
/// source that found it (the index when none is named).
/// </summary>
internal static class gh_eval_apt
{
    private const string IndexSourceName = "Index";

    public static gh_eval_ab8<gh_eval_aup> eval_a(gh_eval_ab8<gh_eval_aup> page, gh_eval_au0 options, gh_eval_arb context,
        string source, long elapsedMilliseconds, bool includeDetails, SearchPagingState summary)
    {
        foreach (gh_eval_aup result in page.Items.Where(result => result.From == null))
        {
            result.From = source ?? IndexSourceName;
        }
        return page;
    }
}
