/*
 * Supports search for the controller: it reads cached search-engine-source results for the current
 * session, runs structured searches through an orchestrator taken from the service container, and
 * exposes a POST endpoint that cancels a search by its id.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.Application.Ref.SearchEngineSource;
using VeltaZa.Backend.Application.Ref.SearchEngineSource.SearchEngineSourceResults;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Search.Contracts.Search.StructuredSearch;
using VeltaZa.Backend.Search.StructuredSearch.Orchestrators;
using VeltaZa.Backend.Search.Session;

namespace VeltaZa.Backend.App.Controllers;

internal partial class SearchController : AppControllerBase
{
    private async Task<Priravio.Collections.Pagination.PaginatedResult<SearchEngineSourceResult>?> GetCachedResultAsync(
        string id, SearchEngineSourceParameters parameters)
    {
        // 尝试新的缓存接口
        using var scope = ScopeFactory.CreateScope();
        var cache = scope.ServiceProvider.GetRequiredService<ISearchEngineResultCache>();
        // Results are looked up by the session key of this controller, the search id and the
        // parameters.
        var cachedResults = await cache.GetAsync(((ISearchSessionContext) this).GetSessionKey(), id, parameters);

        // An empty page counts as a miss: a null result, null items or zero items all return null.
        return cachedResults?.Items?.Count > 0 ? cachedResults : null;
    }

    private async Task<StructuredSearchResult> StructuredSearchAsync(
        StructuredSearchRequest input, StructuredSearchQuery query, SearchPagination? pagination)
    {
        var orchestrator =
            (IStructuredSearchOrchestrator?) Services.GetService(typeof(IStructuredSearchOrchestrator));
        // GetService returns null when no orchestrator is registered, so the search fails here
        // instead of later.
        if (orchestrator == null)
            throw new InvalidOperationException("结构化搜索编排器未启用");

        // Builds a copy of the input that carries the given query, and uses the given pagination,
        // or the input's pagination when it is null.
        return await orchestrator.SearchAsync(new StructuredSearchRequest
        {
            Id = input.Id,
            Query = query,
            Pagination = pagination ?? input.Pagination,
            PaginationState = input.PaginationState,
            ResultPrefer = input.ResultPrefer,
            SearchEngineSources = input.SearchEngineSources,
            SourceIds = input.SourceIds,
            DirectoryFilters = input.DirectoryFilters,
            AllowExtensions = input.AllowExtensions,
            IgnoreTrashBin = input.IgnoreTrashBin,
            WaitAll = input.WaitAll
        });
    }

    [HttpPost]
    [VeltaZaEndpoint(Group = VeltaZaEndpointGroup.Search)]
    public async Task<IActionResult> SearchEngineSourceCancel(string searchId)
    {
        if (searchId == null)
            throw new ArgumentNullException(nameof(searchId));

        return CancelSearchEngineSource(searchId);
    }
}
