/*
 * Runs one keyword search against four semantic search services (view, album, face and file) and
 * merges their hits into a single ranked page. It also exposes an index-progress query. Each merge
 * sorts all items by SimilarScore from highest to lowest, keeps one item per IndexId and caps the
 * page at _queryParameterization.TakeCount. The private path ignores sources that fail, then
 * passes the page through the mediator to build the response. GetGroupAllResult2Async reads every
 * source directly, so it needs all four to succeed.
 */
using Microsoft.AspNetCore.Mvc;
using Priravio.Collections.Pagination;
using Priravio.Ddd.AppService;
using VeltaZa.Backend.Search.Contracts.AppService;
using VeltaZa.Backend.Search.Contracts.Reading;

namespace VeltaZa.Backend.API.Controllers;

[ApiController]
[Route("api/Search/[action]")]
internal partial class SearchController(ChildrenSemanticSearchAppService childrenSemanticSearchAppService, IndexProgressAppService indexProgressAppService) : ApplicationController
{
  private async Task<AbpResult<GroupAllResultOutput>> GetGroupAllResultAsyncInternal(GetGroupAllResultInput input)
    {
        // Every source gets the same keyword, skip, sort and take, so all four page through their
        // own results in the same way.
        var tasks = new[]
        {
            ViewLevelSemanticAppService.SemanticSearchAsync(new GetViewAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            }),
            AlbumSearchSemanticAppService.SemanticSearchAsync(new GetAlbumAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            }),
            FaceSearchSemanticAppService.SemanticSearchAsync(new GetFaceAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            }),
            FileSearchSemanticAppService.SemanticSearchAsync(new GetFileAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            })
        }.ToList();
        // The exception from WhenAll is caught and dropped so the method can carry on with the
        // sources that did succeed. A failing source then adds nothing instead of failing the
        // whole request.
        try
        {
            await Task.WhenAll(tasks);
        }
        catch (Exception)
        {
        }

        // Only successfully completed tasks are read, because reading Result on a faulted task
        // would throw again.
        var completed = tasks.Where(task => task.IsCompletedSuccessfully).ToArray();
        // Distinct keeps the first item it meets, and sorting comes before it. So if the view
        // source returns index 7 with score 0.9 and the file source returns index 7 with score
        // 0.7, the 0.9 copy is kept. The cap is applied after duplicates are removed.
        var list = completed
            .SelectMany(task => task.Result.Items, (task, item) => new { item, score = item.SimilarScore })
            .OrderByDescending(t => t.score).Select(t => t.item)
            .Distinct(new DelegateEqualityComparer<GroupAllResult>(
                (a, b) => a.IndexId == b.IndexId,
                a => a.IndexId
            )).Take(_queryParameterization.TakeCount).ToArray();

        // If no source returns any items, including when all four fail, the result is null rather
        // than an empty page.
        if (list.Length == 0)
        {
            return null;
        }

        // The page size is based on the largest Skip any successful source reported. For example,
        // skips of 20, 40 and 0 give 40. The list is non-empty here, so at least one task
        // completed and Max has a value.
        var length = completed.Select(a => a.Result.Skip).Max();
        var totalcount = new CombTotalCount(_queryParameterization, length);
        var total = new PaginatedResult<GroupAllResult>(totalcount, list);
        // The operation is disposed when the method returns, so it also covers the mediator call
        // below.
        using var op = _maintenanceLog.Operation("GetGroupAllResultAsync");
        var queryParameterization = input.QueryParameterization;
        var result = await _mediator.Tell(new QueryParameterizationRequest<GroupAllResult>(input, total, totalcount.Total),
            queryParameterization, null, false);
        // The serialized pagination state is added next to the mediator's result.
        result.Add("paginationState", total.ToJson(queryParameterization));
        result.Add("test1","test from group result");
        return result;
    }

    /// <summary>
    /// The cache key is set from the lowercased controller name before the search runs. Task.Run
    /// starts the call on the thread pool.
    /// </summary>
    private async Task<PaginatedResult<GroupAllResult>> GetGroupAllResultFromSourceAsync(GetGroupAllResultInput input, ISemanticSearchSource source)
    {
        input.WithCacheKey(GetControllerName().ToLowerInvariant());
        return await Task.Run(() => source.SemanticSearchAsync(input));
    }

    /// <summary>
    /// Reading task.Result waits for each source to finish. Any source failure is rethrown as an
    /// AggregateException, so one failing source fails the whole call.
    /// </summary>
    public async Task<PaginatedResult<GroupAllResult>> GetGroupAllResult2Async(GetGroupAllResultInput input)
    {
        var tasks = new[]
        {
            // 0
            Task.Run(() => ViewLevelSemanticAppService2.SemanticSearchAsync(new GetViewAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            })),
            // 1
            Task.Run(() => AlbumSearchSemanticAppService2.SemanticSearchAsync(new GetAlbumAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            })),
            // 2
            Task.Run(() => FaceSearchSemanticAppService2.SemanticSearchAsync(new GetFaceAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            })),
            // 3
            Task.Run(() => FileSearchSemanticAppService2.SemanticSearchAsync(new GetFileAllResultInput()
            {
                Keyword = input.Keyword,
                Skip = input.Skip,
                SortingEnum = input.SortingEnum,
                Take = input.Take
            }))
        };
        var list = tasks
                .SelectMany(task => task.Result.Items, (task, item) => new { item, score = item.SimilarScore })
                .OrderByDescending(t => t.score).Select(t => t.item)
                .Distinct(new DelegateEqualityComparer<GroupAllResult>(
                    (a, b) => a.IndexId == b.IndexId,
                    a => a.IndexId
                )).Take(_queryParameterization.TakeCount).ToArray();

        // Here the total comes from the largest item count among the sources, not from Skip. For
        // example, counts of 5, 12 and 0 give 12.
        var length = tasks.Select(a => a.Result.Items.Count()).Max();
        var totalcount = new CombTotalCount(_queryParameterization, length);
        return new PaginatedResult<GroupAllResult>(totalcount, list);
    }

    private async Task<PaginatedResult<GroupAllResult>> GetGroupAllResultAsyncTask(GetGroupAllResultInput input)
    {
      // The scope stays alive until the awaited search finishes, so the service resolved from it
      // lasts for the whole query.
      using var scope = _scopeFactory.CreateScope();
      var sub = childrenSemanticSearchAppService.FindChildreIViewLevelSemanticAppService(scope);
      return await sub.SemanticSearchAsync(new GetViewAllResultInput()
      {
          Keyword = input.Keyword,
          Skip = input.Skip,
          SortingEnum = input.SortingEnum,
          Take = input.Take
      });
    }

    public async Task<AbpResult<PaginatedResult<GetIndexProgressResult>>> testProgressAsync()
    {
        // The mediator calls this lambda to get the data, so the progress lookup runs inside the
        // parameterized request.
        var result = await _mediator.Tell(new QueryParameterizationRequest<GetIndexProgressResult>(_queryParameterization, null!,
            () => indexProgressAppService.GetGroupAllResult()));
        result.Add("test2", "test from test Progress");
        return result;
    }
}
