using System.Linq;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.FileSystem.Searching;

/// <summary>
/// The last step of the search result composer (gpm.cs SearchResultComposer): each result of the page named with the
/// source that found it (the index when none is named).
/// </summary>
internal static class ResultSourceNamer
{
    private const string IndexSourceName = "Index";

    public static IPagedResult<FileSearchResultEntry> NameSources(IPagedResult<FileSearchResultEntry> page, SearchQueryDefinition options, FileSearchContext context,
        string source, long elapsedMilliseconds, bool includeDetails, SearchPagingState summary)
    {
        foreach (FileSearchResultEntry result in page.Items.Where(result => result.From == null))
        {
            result.From = source ?? IndexSourceName;
        }
        return page;
    }
}
