/*
 * Runs a semantic similarity search. Search logs the query's main text and keywords, then forwards
 * the main text and filter as a SemanticQuery, with the paging request, to the semantic search
 * service. The returned hits are converted into SearchScoreResult values. A session is taken from
 * ISessional when the object is constructed, and Dispose does nothing.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.AI.Semantic;
using VeltaZa.Backend.AI.Content;
using VeltaZa.SearchQuery;
using VeltaZa.Systematic.Sessional;

namespace VeltaZa.Backend.Search.Contracts.Semantic;

internal class EmbeddingSimilaritySearchProvider : IDisposable
{
    private readonly ILogger logger;
    private readonly IContentTextExtractor textExtractor;
    private readonly ISemanticSearchService semanticSearchService;
    private readonly ISession session;

    public EmbeddingSimilaritySearchProvider(
        ILogger<EmbeddingSimilaritySearchProvider> logger,
        ISemanticSearchService semanticSearchService,
        ISessional sessional,
        IContentTextExtractor textExtractor)
    {
        this.logger = logger;
        this.textExtractor = textExtractor;
        this.semanticSearchService = semanticSearchService;
        // The session is fetched once here and kept for this object's lifetime.
        session = sessional.GetSession();
    }

    public async Task<SearchScoreResult[]> Search(SearchQueryInput input, PagedRequest<int> request)
    {
        logger.LogInformation("Query: {Text}, Keywords: {Keywords}", input.Main, input.Keywords);

        // Only Main and Filter reach the semantic query; Keywords appear only in the log line
        // above.
        var queryText = input.Main;
        var filter = input.Filter;

        return await SimilaritySearch(queryText, filter, request);
    }

    private async Task<SearchScoreResult[]> SimilaritySearch(
        SearchFilter queryText,
        SearchQueryFilter filter,
        PagedRequest<int> request)
    {
        // Paging is left to the service; the request passes through unchanged.
        var hits = await semanticSearchService.SearchAsync(new SemanticQuery(queryText, filter), request);

        return SearchScoreResultConverter.Convert(hits);
    }

    public void Dispose()
    {
    }
}
