using System;
using System.Linq;
using System.Threading.Tasks;
using Priravio.Collections.Pagination;

/// <summary>
/// The conditions of a search (the controller's SemanticFileSearcher): a search needs at least one condition that includes files.
/// It is also the similar search's semantic searcher (BoxService BoxService): this program builds no semantic index of
/// files (035's semantic search is not in the build), so the semantic engine takes part in no search.
/// </summary>
internal class SemanticFileSearcher
{
    public static bool IsConditionMatched(FileSearchContext argument, bool requireIncluded)
    {
        var items = argument.Query?.QueryTextGroup?.Items;
        return !requireIncluded || items != null && items.Any(item => !string.IsNullOrWhiteSpace(item?.Text));
    }

    public bool IsEnabled(FileSearchContext context, bool includeDefault)
    {
        return false;
    }

    public Task<PaginatedResult<FileSearchResult>> SearchAsync(SearchQueryDefinition request)
    {
        throw new NotSupportedException("no semantic index of files is built");
    }
}
