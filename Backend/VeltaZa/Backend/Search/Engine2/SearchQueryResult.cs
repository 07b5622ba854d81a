using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A source's answer to a search tree query (SearchQueryResult): the page of hits, the page read and how many hits there are.
/// </summary>
internal class SearchQueryResult
{
    public FileSearchResultEntry[] Hits { get; set; }

    public SearchPageRequest Pagination { get; set; }

    public int TotalCount { get; set; }
}
