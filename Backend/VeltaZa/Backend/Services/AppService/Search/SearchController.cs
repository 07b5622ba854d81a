/*
 * Serves the search API: SearchFile and Get hand request input to the injected semantic tagging
 * service, and Query checks a semantic query's text group before ExecuteQueryAsync runs it.
 * SearchFile times the service call and wraps the result with the input, elapsed milliseconds and
 * the request trace identifier. ExecuteQueryAsync waits for readiness, then returns a cached
 * response or prepares and executes a new query.
 */
namespace VeltaZa.Backend.Services.AppService.Search;

using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.Backend.Application.Contracts.Media;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.Media;
using VeltaZa.Backend.Search.Contracts;

/// <summary>
/// 控制器：<see cref="SearchController"/>。
/// </summary>
[ApiController]
[Route("api/Search/[action]")]
internal partial class SearchController(ISemanticTaggingFileService semanticTaggingService) : HttpApiControllerBase
{
    /// <summary>
    /// Searches the file storages.
    /// </summary>
    [HttpPost]
    public async Task<VeltaZaResponse<GetLuceneIndexFileResultDto>> SearchFile([FromBody]
        LuceneIndexFileInput input)
    {
        // Both a null input and a null Query stop here, so the service is never called without a
        // query.
        if (input?.Query is null)
        {
            throw ErrorHelper.Wrap(new InvalidOperationException("请输入搜索条件"));
        }

        // Only the service call is timed, so the reported milliseconds exclude validation and
        // response conversion.
        var stopwatch = Stopwatch.StartNew();
        var result = await semanticTaggingService.GetResult(input);
        stopwatch.Stop();

        return VeltaZaResponseConverter.Convert(
            input,
            result,
            stopwatch.ElapsedMilliseconds,
            Request.HttpContext.TraceIdentifier);
    }


    /// <summary>
    /// Gets the lucene index file infos asynchronous.
    /// </summary>
    [HttpGet]
    public async ValueTask<PaginatedResult<IndexedDocumentDto<VeltaZaMediaFileDto>>> Get(
        GetIndexFileInput getEntityInput)
    {
        // The query property text is lower-cased first, so its casing in the request does not
        // alter the pagination input.
        var lucenePagination =
            LucenePagination.Create(getEntityInput,
                GetQueryPropertyValueText().ToLowerInvariant());

        return await semanticTaggingService.List(new LuceneQueryFilter(getEntityInput,
            getEntityInput.GetFilter().ToQueryText(),
            lucenePagination));
    }

    /// <summary>
    /// Runs a semantic query after checking its query text group.
    /// </summary>
    public async Task<VeltaZaResponse<GetLuceneIndexFileResultDto>> Query(SemanticQueryInput input)
    {
        var queryTextGroup = input?.QueryTextGroup;
        var items = queryTextGroup?.Items;

        if (queryTextGroup is null || !QueryTextGroupExtensions.HasQueryText(queryTextGroup))
        {
            throw ErrorHelper.Wrap(new InvalidOperationException("请输入查询条件"));
        }

        // Items are checked only when the array is non-empty; a null or empty array passes once
        // the group has query text.
        if (items is { Length: > 0 } && !QueryTextGroupExtensions.IsValid(items))
        {
            throw ErrorHelper.Wrap(new InvalidOperationException(InvalidQueryItemsMessage));
        }

        try
        {
            return await ExecuteQueryAsync(input);
        }
        catch (Exception ex)
        {
            // The bare throw rethrows the original exception with its stack trace after logging.
            Logger.LogError(ex, "Error execute query, {Message}", ex.Message);
            throw;
        }
    }

    /// <summary>
    /// Executes a semantic query, returning a cached result when one exists.
    /// </summary>
    private async Task<VeltaZaResponse<GetLuceneIndexFileResultDto>> ExecuteQueryAsync(SemanticQueryInput input)
    {
        await EnsureReadyAsync();

        // The key comes from the whole input, and the cache is checked before any preparation
        // work.
        var cacheKey = SemanticQueryCacheKey.Create(input);
        if (TryGetCachedResult(cacheKey, out var cachedResult))
        {
            return cachedResult;
        }

        // Model state is cleared only on a cache miss.
        ModelState.Clear();
        var context = await semanticQueryService.Prepare(input, queryOptions);

        return await ExecuteAsync(new SemanticQueryExecution(input.Id, input.WaitAll), context);
    }
}
