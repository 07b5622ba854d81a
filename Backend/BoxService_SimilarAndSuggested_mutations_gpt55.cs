/*
 * Runs a paged file search: it builds a search context and query definition from the paged input,
 * picks the lexical Lucene engine, the semantic engine or both according to the context's enabled
 * sources, and hands the resulting page to a composer that produces the returned entries.
 * FindAsync drives the flow, and SearchAsync dispatches to an engine. When both engines succeed,
 * their pages are merged by item key and cut to the page's take count. A Lucene filter forces the
 * lexical path and must match together with the resolved query.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Engine;

internal class BoxService : gh_eval_aam
{
    private readonly VolumeQueryService _searchContextProvider;
    private readonly FileSystemFilterStore _searchOptions;
    private readonly SearchQueryResolver _queryBuilder;
    private readonly FileIndexEntryStore _lexicalSearcher;
    private readonly SearchResultComposer _resultMapper;
    /// <summary>
    /// Used only by lexical searches, which each get a new scope.
    /// </summary>
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory _scopeFactory;
    private readonly SemanticFileSearcher _semanticSearcher;

    public BoxService(VolumeQueryService searchContextProvider, FileSystemFilterStore searchOptions, SearchQueryResolver queryBuilder, FileIndexEntryStore lexicalSearcher, SearchResultComposer resultMapper, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory, SemanticFileSearcher semanticSearcher)
    {
        _searchContextProvider = searchContextProvider;
        _searchOptions = searchOptions;
        _queryBuilder = queryBuilder;
        _lexicalSearcher = lexicalSearcher;
        _resultMapper = resultMapper;
        _scopeFactory = scopeFactory;
        _semanticSearcher = semanticSearcher;
    }

    public async System.Threading.Tasks.Task<IPagedResult<FileSearchResultEntry>> FindAsync(PagedQuery input)
    {
        return await this.FindAsync(input, null);
    }

    /// <summary>
    /// Returns null, not an empty page, when no engine produced a result, which happens when both
    /// hybrid searches fail. The stopwatch is started before the request is built and searched, and
    /// nothing here stops it.
    /// </summary>
    public async System.Threading.Tasks.Task<IPagedResult<FileSearchResultEntry>> FindAsync(PagedQuery input, Lucene.Net.Search.Query filter)
    {
        SearchContextResult context = await _searchContextProvider.GetSearchContextAsync(input, _searchOptions);
        FileSearchContext searchContext = context.GetSearchContext();
        searchContext.GetStopwatch().Start();
        SearchQueryDefinition request = await _searchContextProvider.CreateSearchRequestAsync(searchContext);
        SearchRequest query = _queryBuilder.Resolve(request);
        Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> result = await SearchAsync(request, query, filter);
        if (result == null)
        {
            return null;
        }
        // A page without pagination counts as zero total hits.
        int total = result.Pagination?.Total ?? 0;
        return await _resultMapper.ComposeAsync(new SearchResultPage<FileSearchResult>(request, result, total), searchContext, null, false);
    }

    /// <summary>
    /// Engines are chosen in this order. A non-null filter needs lexical and skips semantic
    /// entirely. Otherwise both enabled means hybrid, then lexical alone, then semantic alone, and
    /// no enabled engine throws. For example, with Lexical and Semantic both enabled and a filter
    /// given, only the filtered lexical search runs.
    /// </summary>
    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>> SearchAsync(SearchQueryDefinition request, SearchRequest query, Lucene.Net.Search.Query filter)
    {
        FileSearchContext searchContext = request.GetSearchContext();
        bool lexicalEnabled = BoxService.IsLexicalEnabled(searchContext);
        if (filter != null)
        {
            if (!lexicalEnabled)
            {
                // The filter is a Lucene query, so it can only be applied when lexical search is
                // enabled.
                throw ExceptionExtensions.AsWarning<InvalidOperationException>(new InvalidOperationException("当前 SearchTree 查询需要 Lucene 过滤器，但 searchEngineSources 未启用 Lexical"));
            }
            return await SearchLexicalAsync(query, filter);
        }
        bool semanticEnabled = _semanticSearcher.IsEnabled(searchContext, true);
        if (lexicalEnabled && semanticEnabled)
        {
            return await SearchHybridAsync(request, query);
        }
        if (lexicalEnabled)
        {
            return await SearchLexicalAsync(query, null);
        }
        if (!semanticEnabled)
        {
            throw ExceptionExtensions.AsWarning<InvalidOperationException>(new InvalidOperationException("当前 SearchTree 查询没有匹配到可用的搜索引擎"));
        }
        return await _semanticSearcher.SearchAsync(request);
    }

    internal static bool IsLexicalEnabled(FileSearchContext searchContext)
    {
        return QueryClauseExtensions.Includes(searchContext.GetSearchEngines(), SearchEngineSource.Lexical);
    }

    /// <summary>
    /// The filter is combined by replacing the query on the passed SearchRequest with a
    /// BooleanQuery in which both clauses are MUST, so a hit has to match both. The request stays
    /// altered after the call returns.
    /// </summary>
    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>> SearchLexicalAsync(SearchRequest query, Lucene.Net.Search.Query filter)
    {
        if (filter != null)
        {
            Lucene.Net.Search.BooleanQuery combined = new Lucene.Net.Search.BooleanQuery();
            combined.Add(query.GetQuery(), Lucene.Net.Search.Occur.MUST);
            combined.Add(filter, Lucene.Net.Search.Occur.MUST);
            query.SetQuery(combined);
        }
        // Awaiting inside the using keeps the scope alive until the lexical search completes.
        using (Microsoft.Extensions.DependencyInjection.IServiceScope scope = _scopeFactory.CreateScope())
        {
            return await _lexicalSearcher.SearchAsync(ServiceScopeContextExtensions.GetServiceScopeContext(scope), query);
        }
    }

    /// <summary>
    /// Both searches start before either is awaited, so they run concurrently. The WhenAll
    /// exception is swallowed so that each task's status decides the outcome. Both succeed gives a
    /// merged page, one succeeds gives that page alone, and neither gives null.
    /// </summary>
    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>> SearchHybridAsync(SearchQueryDefinition request, SearchRequest query)
    {
        System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>> lexicalTask = SearchLexicalAsync(query, null);
        System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>> semanticTask = _semanticSearcher.SearchAsync(request);
        try
        {
            await System.Threading.Tasks.Task.WhenAll(lexicalTask, semanticTask);
        }
        catch
        {
        }
        if (lexicalTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
        {
            if (semanticTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
            {
                return BoxService.MergeResults(request.GetSearchContext().GetPagination(), new Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>[]
                {
                    lexicalTask.Result,
                    semanticTask.Result
                });
            }
            return lexicalTask.Result;
        }
        if (semanticTask.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
        {
            return semanticTask.Result;
        }
        return null;
    }

    /// <summary>
    /// Null pages are dropped first, and null is returned if none remain. Items are grouped by key,
    /// ignoring case, and the highest score is kept per key. They are then sorted by score and cut
    /// to TakeCount. Example: lexical has A at 0.4 and B at 0.9, and semantic has a at 0.7. A and a
    /// collide, so B at 0.9 and the semantic item at 0.7 remain, in that order. On equal scores the
    /// item from the earlier page wins, because OrderByDescending is stable.
    /// </summary>
    internal static Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> MergeResults(Priravio.Collections.Pagination.IPagination pagination, params Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>[] results)
    {
        results = results
            .Where((Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> result) => result != null)
            .Select((Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> result) => result)
            .ToArray();
        if (results.Length == 0)
        {
            return null;
        }
        FileSearchResult[] items = results
            .SelectMany((Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> result) => result.Items)
            .GroupBy(new System.Func<FileSearchResult, string>(GetItemKey), System.StringComparer.OrdinalIgnoreCase)
            .Select((System.Linq.IGrouping<string, FileSearchResult> group) => group
                .OrderByDescending((FileSearchResult item) => item.Score)
                .First())
            .OrderByDescending((FileSearchResult item) => item.Score)
            .Take(pagination.TakeCount)
            .ToArray();
        // The merged total is the largest single-page total, not the sum: totals of 120 and 80
        // report 120.
        int total = results.Max((Priravio.Collections.Pagination.PaginatedResult<FileSearchResult> result) => result.Pagination?.Total ?? 0);
        return new Priravio.Collections.Pagination.PaginatedResult<FileSearchResult>(new Pagination(pagination, total), items);
    }

    /// <summary>
    /// The key is the value of FileItemExtensions.b when it is non-null, otherwise the item's full
    /// path.
    /// </summary>
    private static string GetItemKey(FileSearchResult item)
    {
        return FileItemExtensions.b(item.Model) ?? FileItemExtensions.GetFullPath(item.Model);
    }
}
