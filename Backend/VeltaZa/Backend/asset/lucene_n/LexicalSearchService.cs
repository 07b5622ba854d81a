/*
 * Runs lexical searches by turning each request item into a query string and handing it to
 * LocalSearchService, which returns one domain per item.
 */
namespace VeltaZa.Backend.asset.lucene_n;

internal class LexicalSearchService
{
    private readonly LocalSearchService _localSearchService;

    public LexicalSearchService(LocalSearchService frendlyQueryService)
    {
        _localSearchService = frendlyQueryService;
    }

    public async ValueTask<LexicalSearchResponse> Search(LexicalSearchRequest request,
        SearchRequestContext? context = default
    )
    {
        // A null Items list yields an empty result array; a null context falls back to
        // SearchRequestContext.Default for every item.
        var domains = request.Items?
            .Select(item =>
            {
                var query = new LexicalSearchQuery(item);
                var domain = Search(query, context ?? SearchRequestContext.Default);
                return new LexicalSearchDomainResult(query, domain);
            })
            .ToArray() ?? Array.Empty<LexicalSearchDomainResult>();
        return new LexicalSearchResponse(domains, null);
    }


    /// <summary>
    /// The public entry passes a null cursor; the private overload is the only place one could be
    /// supplied.
    /// </summary>
    public LocalSearchDomain Search(SearchQuery query,
        SearchRequestContext privacyContext)
    {
        var searchText = query.GetQueryString();
        return Search(searchText, privacyContext, null);
    }

    private LocalSearchDomain Search(string searchText,
        SearchRequestContext privacyContext, LocalSearchCursor? cursor)
    {
        return _localSearchService.SearchDomain(searchText, privacyContext, cursor);
    }
}
