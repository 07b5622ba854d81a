using System;
using System.Threading.Tasks;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa;

/// <summary>
/// The search context's parts under the names the sources call them: the request (eval_q), the query search (eval_m)
/// and the hits' resolution to files (eval_l).
/// </summary>
internal static class SearchContextExtensions
{
    public static VeltaZa.Backend.Search.Contracts.Models.SearchRequest GetRequest(this SearchContext context) => context.Request;

    public static Func<SearchTreeNode, SearchPageRequest, Task<SearchQueryResult>> GetSearchQuery(this SearchContext context) => context.SearchQuery;

    public static Func<FileSearchResultEntry[], Task<FileSearchResultEntry[]>> GetResolveResults(this SearchContext context) => context.ResolveResults;
}
