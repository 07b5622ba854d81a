using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.Searching;

/// <summary>
/// The search result composer's (gpm.cs SearchResultComposer) rules: whether a context lets hits be completed from the
/// file store, where the paging of a page of hits stopped (a first search: nowhere), and a hit as a search result (with the file's dates and size when it is
/// completed, its name, place and score alone when not).
/// </summary>
internal static class SearchResultRules
{
    public static bool SupportsEnrichment(FileSearchContext context)
    {
        return context != null;
    }

    public static SearchPagingState GetPagingState(IPagedResult<FileSearchResult> page, FileSearchContext context)
    {
        return new SearchPagingState();
    }

    public static Task<FileSearchResultEntry> CreateEntryAsync(FileSearchResult hit, SearchQueryDefinition options, SearchRequest searchContext,
        FileTextReader resultFactory, SearchResultHelper resultHelper, bool lightweight)
    {
        FileSearchResultEntry result = !lightweight && hit.Model is IFileObject file
            ? new FileSearchResultEntry(file, hit.Document, null, hit.Score)
            : new FileSearchResultEntry(hit.Model, hit.Document, null, hit.Score);
        return Task.FromResult(result);
    }
}
