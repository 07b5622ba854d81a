using System.Linq;
using Lucene.Net.Search;
using VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The search controller's query builder of a search request (SearchQueryResolver, ResultStore): each text item of the query in
/// the query language, read as the local search reads it (LocalSearchService), all of them to match, over the page the
/// query asks.
/// </summary>
internal class SearchQueryResolver
{
    public SearchRequest Resolve(SearchQueryDefinition request)
    {
        var context = request.GetSearchContext();
        var query = new BooleanQuery();
        foreach (var item in context.Query.QueryTextGroup?.Items?.Where(item => !string.IsNullOrWhiteSpace(item?.Text)) ?? Enumerable.Empty<VeltaZa.FileSystem.Searching.SearchTextItem>())
        {
            query.Add(LocalSearchService.BuildQuery(LocalSearchService.Parse(item.Text, null)), Occur.MUST);
        }

        return new SearchRequest(query.Clauses.Count == 0 ? new MatchAllDocsQuery() : query, context.GetPagination());
    }
}
