using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa;
using Priravio.Collections.Pagination;

internal class gh_eval_ap7 : gh_eval_aam
{
    private readonly gh_eval_aq8 _searchContextProvider;
    private readonly gh_eval_a3d _searchOptions;
    private readonly gh_eval_au1 _queryBuilder;
    private readonly gh_eval_a5t _lexicalSearcher;
    private readonly gh_eval_apo _resultMapper;
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory _scopeFactory;
    private readonly gh_eval_apn _semanticSearcher;

    public gh_eval_ap7(gh_eval_aq8 searchContextProvider, gh_eval_a3d searchOptions, gh_eval_au1 queryBuilder, gh_eval_a5t lexicalSearcher, gh_eval_apo resultMapper, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory, gh_eval_apn semanticSearcher)
    {
        _searchContextProvider = searchContextProvider;
        _searchOptions = searchOptions;
        _queryBuilder = queryBuilder;
        _lexicalSearcher = lexicalSearcher;
        _resultMapper = resultMapper;
        _scopeFactory = scopeFactory;
        _semanticSearcher = semanticSearcher;
    }

    public async System.Threading.Tasks.Task<gh_eval_ab8<gh_eval_aup>> eval_a(gh_eval_a1z input)
    {
        return await this.eval_a(input, null);
    }

    public async System.Threading.Tasks.Task<gh_eval_ab8<gh_eval_aup>> eval_a(gh_eval_a1z input, Lucene.Net.Search.Query filter)
    {
        gh_eval_arc context = await _searchContextProvider.eval_a(input, _searchOptions);
        gh_eval_arb searchContext = context.eval_d();
        searchContext.eval_m().Start();
        gh_eval_au0 request = await _searchContextProvider.eval_d(searchContext);
        gh_eval_lk query = _queryBuilder.eval_mt(request);
        Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> result = await SearchAsync(request, query, filter);
        if (result == null)
        {
            return null;
        }
        int total = result.Pagination?.Total ?? 0;
        return await _resultMapper.ComposeAsync(new gh_eval_aur<gh_eval_aq1>(request, (gh_eval_ab8<gh_eval_aq1>)result, total), searchContext, null, false);
    }

    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>> SearchAsync(gh_eval_au0 request, gh_eval_lk query, Lucene.Net.Search.Query filter)
    {
        gh_eval_arb searchContext = request.eval_o();
        bool lexicalEnabled = gh_eval_ap7.eval_a(searchContext);
        if (filter != null)
        {
            if (!lexicalEnabled)
            {
                throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException("当前 SearchTree 查询需要 Lucene 过滤器，但 searchEngineSources 未启用 Lexical"));
            }
            return await SearchLexicalAsync(query, filter);
        }
        bool semanticEnabled = _semanticSearcher.eval_a(searchContext, true);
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
            throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException("当前 SearchTree 查询没有匹配到可用的搜索引擎"));
        }
        return await _semanticSearcher.eval_a(request);
    }

    internal static bool eval_a(gh_eval_arb searchContext)
    {
        return gh_eval_jz.eval_a(searchContext.eval_t(), gh_eval_it.Lexical);
    }

    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>> SearchLexicalAsync(gh_eval_lk query, Lucene.Net.Search.Query filter)
    {
        if (filter != null)
        {
            Lucene.Net.Search.BooleanQuery combined = new Lucene.Net.Search.BooleanQuery();
            combined.Add(query.eval_h(), Lucene.Net.Search.Occur.MUST);
            combined.Add(filter, Lucene.Net.Search.Occur.MUST);
            query.eval_b(combined);
        }
        using (Microsoft.Extensions.DependencyInjection.IServiceScope scope = _scopeFactory.CreateScope())
        {
            return await _lexicalSearcher.eval_a(gh_eval_aba.eval_a(scope), query);
        }
    }

    private async System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>> SearchHybridAsync(gh_eval_au0 request, gh_eval_lk query)
    {
        System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>> lexicalTask = SearchLexicalAsync(query, null);
        System.Threading.Tasks.Task<Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>> semanticTask = _semanticSearcher.eval_a(request);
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
                return gh_eval_ap7.eval_a(request.eval_o().eval_o(), new Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>[]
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

    internal static Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> eval_a(Priravio.Collections.Pagination.IPagination pagination, params Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>[] results)
    {
        results = results
            .Where((Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> result) => result != null)
            .Select((Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> result) => result)
            .ToArray();
        if (results.Length == 0)
        {
            return null;
        }
        gh_eval_aq1[] items = results
            .SelectMany((Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> result) => result.Items)
            .GroupBy(new System.Func<gh_eval_aq1, string>(GetItemKey), System.StringComparer.OrdinalIgnoreCase)
            .Select((System.Linq.IGrouping<string, gh_eval_aq1> group) => group
                .OrderByDescending((gh_eval_aq1 item) => item.d)
                .First())
            .OrderByDescending((gh_eval_aq1 item) => item.d)
            .Take(((Priravio.Collections.Pagination.IHasTakeCount)pagination).TakeCount)
            .ToArray();
        int total = results.Max((Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1> result) => result.Pagination?.Total ?? 0);
        return new Priravio.Collections.Pagination.PaginatedResult<gh_eval_aq1>(new gh_eval_acc(pagination, total), items);
    }

    private static string GetItemKey(gh_eval_aq1 item)
    {
        return gh_eval_awo.b(item.b) ?? gh_eval_awo.eval_a(item.b);
    }
}
