/*
 * Runs a combined file search: each engine that applies (semantic, title, NTFS, fast-change,
 * realtime) is started as a named task over one processed query expression. Before that,
 * per-engine paging state is reset when the requested page does not directly follow the last one.
 * In an active session, a page turn returns the merged result already cached under the search id.
 * When more than one engine runs, the task group is cached under that id so a later call can fetch
 * the merged result. The method then either waits for every task and groups all results, or groups
 * the first task that yields items and attaches suggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using Priravio.Diagnostics;
using Priravio.ErrorHandling;
using VeltaZa.Backend.FileSearch.Semantic;
using VeltaZa.Backend.FileSearch.Semantic.Index;
using VeltaZa.Backend.FileSearch.Semantic.Query;
using VeltaZa.Backend.FileSearch.Semantic.Search;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Domains;
using VeltaZa.Backend.Search.Contracts.Services;
using VeltaZa.Core.DynamicLoader;

namespace VeltaZa.Backend.App.Controller;

partial class SearchController
{
    /// <summary>
    /// 综合搜索
    /// </summary>
    /// <param name="input"></param>
    /// <param name="continuation"></param>
    /// <returns></returns>
    [Error(typeof(InvalidOperationException), HttpStatusCode = 422)]
    [Produce<SearchResult<FileResultGroup>>]
    [CacheOutput(Duration = 60, MustRevalidate = true)]
    public async Task<SearchResult<FileResultGroup>> SearchAsync([FromQuery] FileSearchInput input, [FromQuery] SearchContinuation continuation)
    {
        var request = input.GetRequest();
        var arguments = request.GetArguments();
        var paging = request.GetPaging();

        // 非连续翻页时重置各搜索引擎的分页状态
        var lastPagination = request.GetLastState()?.Pagination;
        // Engine states describe where each engine stopped, so they are only valid for the next
        // consecutive page. For example, if the last page index was 2 and page 5 is requested, the
        // stored states no longer match.
        if (lastPagination != null && PaginationHelper.GetPageIndex(paging) != PaginationHelper.GetPageIndex(lastPagination) + 1)
        {
            var states = request.GetLastState().States;
            if (states != null)
            {
                // A nonzero skip count, say 40, restarts every engine at offset 40; a zero skip
                // count clears the states so every engine starts from the beginning.
                if (paging.SkipCount != 0)
                {
                    foreach (var state in states)
                        states[state.Key] = new EngineState(paging.SkipCount);
                }
                else
                {
                    states.Clear();
                }
            }
        }

        await PrepareSearchAsync(request);

        // This runs after PrepareSearchAsync, so a page turn in an active session skips the
        // engines entirely. A missing search id is passed as an empty string.
        if (await _searchSessionService.IsSessionActiveAsync() && request.IsPageTurn())
            return await GetGroupAllResultAsync(continuation.SearchId ?? "");

        // The stopwatch starts only after the cached page-turn path has returned, so only fresh
        // searches are timed.
        request.GetStopwatch().Start();

        //创建序列化处理后的QueryExpression
        var processedQuery = await _queryProcessor.CreateProcessedQueryExpressionAsync(request);

        var multi_task = new List<TaskWrapper<PaginatedResult<IFileResult>>>(3);

        if (await _licenseService.IsTrialAsync())
        {
            var limited = request.IsContentSearch() || request.IsKeywordSearch();

            // The counter check applies only to content or keyword searches. A true result throws
            // InvalidOperationException, which the Error attribute maps to HTTP 422.
            if (limited && UsageLimiter.Increment(ref s_searchCount, 50))
                throw new InvalidOperationException(UsageLimiter.GetLimitMessage());

            if (limited)
            {
                var usageCount = 0;
                var indexState = _indexState.Value;
                if (indexState != null && indexState.ProcessedCount < -1000)
                {
                    usageCount++;
                    _store.Dispatch(new UsageAction("EndOfUse"), null);
                }

                if (usageCount > 0)
                    processedQuery.Reset();
            }
        }

        // This id is reused as the result-cache key and as the realtime pipeline key, so a
        // continuation carrying it reaches the same cached group.
        var searchId = continuation.SearchId ?? Guid.NewGuid().ToString();
        var options = input.GetOptions();

        // 如果启用了语义搜索
        if (options.UseSemantic)
        {
            var expression = request.GetExpression();
            var isAdvanced = request.GetQueryType() == QueryTypes.Advanced;

            // Logical operators in advanced queries are rejected outright. Non-semantic
            // expressions are rejected only for advanced queries; otherwise the semantic engine is
            // skipped silently.
            if (isAdvanced && expression.HasLogicalOperators())
                throw new InvalidOperationException("语义搜索暂不支持逻辑表达式");

            if (QueryHelper.IsSemanticApplicable(expression))
            {
                var semanticLoader = _resolver.Resolve<SemanticSearchLoader>();
                var semanticEngine = semanticLoader.GetEngine();
                var qt = semanticEngine.EngineType;

                if (qt != null)
                {
                    Assertion.Assert(qt == SearchFromTypes.Semantic);

                    // With Fuzzy set the engine receives 0.2, otherwise -1.
                    var semanticTask = semanticEngine.SearchAsync(processedQuery, options.Fuzzy ? 0.2f : -1f);
                    // The continuation has no OnlyOn flags, so the loader is released whether the
                    // search succeeds, faults or is cancelled.
                    semanticTask.ContinueWith(_ => semanticLoader.Release(), TaskContinuationOptions.ExecuteSynchronously);
                    multi_task.Add(new TaskWrapper<PaginatedResult<IFileResult>>(semanticTask, qt));
                }
            }
            else if (isAdvanced)
            {
                throw new InvalidOperationException(ExpressionNotSupportedMessage);
            }
        }

        var canUseNtfs = CanUseNtfsSearch(request);

        //如果需要检索标题：
        if (!options.DisableTitle && QueryHelper.HasFlag(request.GetQueryType(), QueryTypes.Title))
        {
            var titleIndexes = _titleIndexProvider.Value.GetIndexes();
            if (titleIndexes.Length > 0)
            {
                var titleQueryTask = SearchTitleAsync(processedQuery);
                multi_task.Add(new TaskWrapper<PaginatedResult<IFileResult>>(titleQueryTask, TitleEngineName));
            }
        }
        else if (request.GetSources().HasFlag(SearchSources.Content)
                 && !request.GetQueryType().HasFlag(QueryTypes.Advanced)
                 && !canUseNtfs)
        {
            var errorMessage = L("没有匹配到合适的搜索引擎：内容搜索需要启用至少一个智能索引");

            ModelState.AddModelError(nameof(input.SearchEngineSources), errorMessage);
            throw new UserFriendlyException(errorMessage, logLevel: LogLevel.Warning);
        }

        //如果使用了数据库搜索引擎：
        if (canUseNtfs)
        {
            // CanSearch is checked with its second argument true; when it returns false no NTFS
            // task is added.
            var ntfsTask = _ntfsSearchService.CanSearch(request, true) ? _ntfsSearchService.SearchAsync(processedQuery) : null;
            if (ntfsTask != null)
                multi_task.Add(new TaskWrapper<PaginatedResult<IFileResult>>(ntfsTask, "NTFS"));
        }

        // Fast-change and realtime engines are added only in first-result mode, never when every
        // engine must be awaited.
        if (!options.WaitAll)
        {
            var fastChangeTask = SearchFastChangeAsync(processedQuery, null);
            multi_task.Add(new TaskWrapper<PaginatedResult<IFileResult>>(fastChangeTask, "FastChange"));
        }

        if (!options.WaitAll && (request.GetFilter()?.GetConditions()?.Any(IsRealtimeCondition) ?? false))
        {
            var realtimeDataTask = _realtimePipeline.ExecuteAsync<PaginatedResult<IFileResult>>(
                RealtimeDataPipelineInput.From(
                    RealtimeDataBuilder.Create(RealtimeDataBuilder.Key("RealtimeFileResult", searchId))
                    .WithData("RealtimeFileResult", arguments)
                    .Build()),
                param => ExecuteRealtimeSearchAsync(param, processedQuery));

            multi_task.Add(new TaskWrapper<PaginatedResult<IFileResult>>(realtimeDataTask, "Realtime"));
        }

        string cacheKey = null;
        var taskGroup = new SearchTaskGroup(multi_task, paging, processedQuery);

        //多个搜索引擎并行时，缓存搜索任务以便后续获取合并结果
        if (multi_task != null && multi_task.Count > 1)
        {
            cacheKey = searchId;
            _memoryCache.Set(cacheKey, taskGroup, _searchSettings.ResultCacheOptions);
        }

        // 生成查询建议
        var suggestionGenerationTask = GenerateSuggestionsAsync(processedQuery);

        if (continuation?.WaitAll == true || options.WaitAll)
        {
            try
            {
                // Exceptions are swallowed so grouping still runs once every task has finished,
                // whether it succeeded or faulted.
                await Task.WhenAll(multi_task.Select(x => x.Task));
            }
            catch (Exception)
            {
            }

            return await GroupAllResultAsync(taskGroup);
        }

        // 取第一个有结果的搜索引擎
        var tasks = multi_task.Select(x => x.Task).ToArray();
        // This waits for the first task whose result passes HasFileResults. A null task means no
        // engine produced items.
        var firstTask = await TaskHelper.WhenAnyOrDefault(HasFileResults, tasks);
        var noResult = firstTask == null;

        PaginatedResult<IFileResult> firstResult = null;
        if (!noResult)
        {
            firstResult = await firstTask;
            noResult = firstResult?.Items == null || firstResult.Items.Count <= 0;
        }

        // Without a cached group, for example with a single engine, an empty search returns null
        // instead of a merged result.
        if (noResult)
            return cacheKey != null ? await GetGroupAllResultAsync(cacheKey) : null;

        // The first result's total, or 0, is passed as the count. The last argument is true only
        // when the winning task came from the title engine.
        var searchResult = await _resultGrouper.GroupAsync(
            new GroupingInput<IFileResult>(processedQuery, (SearchResult<IFileResult>)firstResult, firstResult.Pagination?.Total ?? 0),
            request,
            cacheKey,
            multi_task.First(x => x.Task == firstTask).Name == TitleEngineName);

        // Suggestions are waited for only up to the configured timeout and are stored under the
        // "suggests" key.
        searchResult.CustomItems["suggests"] = TaskResult.GetOrDefault(_suggestionSettings.GetTimeout(), suggestionGenerationTask)
            .ToItems<QuerySuggestionItem>();

        return searchResult;
    }
}
