/*
 * Turns a search request into a composite query, the build scope of each query and the search
 * options, without running the search. Search checks and records the query text, combines engine
 * sources and merges directory filters into one SearchOptions. It then builds the main query and
 * any extra query through BuildQuery, which wraps each built group in a scope and passes every
 * clause through RewriteClause. Parsed clauses of the main query are merged into one text clause.
 * That clause and any matched filter clause are added to a composite that combines the built
 * queries under Any.
 */
using VeltaZa.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Priravio.ErrorHandling;
using VeltaZa.Backend.FileIndexing;
using VeltaZa.Backend.FileSystem.Services.SearchEngines.Models;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.FileSystem.Services.SearchEngines;

/// <summary>
/// 文件名 搜索引擎 Provider 的 Search 逻辑
/// </summary>
internal class FileNameSearchEngineProvider
{
    private readonly IQueryBuilder queryBuilder;
    private readonly IQueryRewriterFactory queryRewriterFactory;
    private readonly ISearchDirectoryProvider searchDirectoryProvider;
    private readonly IFilterDefinitionService filterDefinitionService;
    private readonly IQueryTextParser queryTextParser;

    public FileNameSearchEngineProvider(
        IQueryRewriterFactory queryRewriterFactory,
        IQueryBuilder queryBuilder,
        ISearchDirectoryProvider searchDirectoryProvider,
        IFilterDefinitionService filterDefinitionService,
        IQueryTextParser queryTextParser)
    {
        this.queryRewriterFactory = queryRewriterFactory;
        this.queryBuilder = queryBuilder;
        this.searchDirectoryProvider = searchDirectoryProvider;
        this.filterDefinitionService = filterDefinitionService;
        this.queryTextParser = queryTextParser;
    }

    /// <summary>
    /// 根据查询参数构造搜索结果所需的组合查询
    /// </summary>
    public async ValueTask<SearchResult> Search(SearchParams searchParams, QueryMode? queryMode = null)
    {
        var queryTextGroup = searchParams.QueryTextGroup;

        // A null group and a group without query text both end the search with a business
        // exception before anything is recorded or built.
        if (queryTextGroup is null || !QueryExpressionHelper.HasQueryText(queryTextGroup))
            throw ExceptionHelper.Prepare(new BusinessException("请输入搜索关键词"));

        SearchStatistics.Record(QueryTextFormatter.Format(queryTextGroup));

        var sources = QueryExpressionHelper.GetSources(searchParams.SearchEngineSources);

        var items = queryTextGroup.Items;
        // Sources are combined with a bitwise OR, so sources named by query items can widen the
        // request's sources but never remove any.
        if (items is not null)
            sources |= QueryExpressionHelper.GetSources(items);

        // 构造合并后的目录过滤器
        var defaultDirectoryFilters = searchDirectoryProvider.GetDirectoryFilters();
        var mergedDirectoryFilters = MergeDirectoryFilters(searchParams, defaultDirectoryFilters);

        var searchOptions = new SearchOptions(
            queryMode ?? QueryMode.Default,
            sources,
            defaultDirectoryFilters,
            mergedDirectoryFilters,
            searchParams.ResultPrefer);

        var builtQueries = new List<(QueryClauseGroup query, QueryBuildScope scope)>();

        // 构建主查询
        var mainQuery = await BuildQuery(queryTextGroup, searchOptions);
        // The main query is added first, so its scope sits at index 0 of the result's scope array,
        // followed by the extra query's scope when there is one.
        builtQueries.Add(mainQuery);

        // 构造额外查询
        var extraQueryGroup = searchParams.ExtraQueryGroup;
        if (extraQueryGroup is not null)
            builtQueries.Add(await BuildQuery(extraQueryGroup, searchOptions));

        // 构造过滤器
        var filterItem = searchParams.GetFilterItem();
        FilterQueryClause? filterClause = null;
        if (filterItem is not null)
        {
            var filterDefinition = filterDefinitionService.FindByText(filterItem.Text);
            // Filter text that matches no definition leaves filterClause null, the same as when
            // there is no filter item.
            filterClause = filterDefinition is not null ? new FilterQueryClause(filterDefinition, filterItem) : null;
        }

        // 将主查询中已解析的子句合并成一个
        var parsedClauses = mainQuery.query.GetClauses()
            .Where(t => t is ParsedQueryClause)
            .Cast<ParsedQueryClause>()
            .ToArray();

        // Only parsed clauses of the main query are merged; those of the extra query stay inside
        // it. With none, mergedClause is null.
        var mergedClause = parsedClauses is { Length: > 0 } ? await MergeParsedClauses(parsedClauses) : null;

        var compositeQuery = new CompositeQuery(builtQueries.Select(t => t.query).ToArray(), CompositeOperator.Any);
        compositeQuery.Add(filterClause);
        compositeQuery.Add(mergedClause);

        // Scopes are listed in the same order as the queries in the composite.
        return new SearchResult(compositeQuery, builtQueries.Select(t => t.scope).ToArray(), searchOptions);
    }

    /// <summary>
    /// 将多个已解析的子句合并成一个子句
    /// </summary>
    private async Task<ParsedQueryClause> MergeParsedClauses(ParsedQueryClause[] clauses)
    {
        // A single clause is returned as is, which skips parsing its text again.
        if (clauses.Length == 1)
            return clauses[0];

        var clausesByOccur = clauses.ToLookup(t => t.Occur);
        // For example, Must clauses "a" and "b" and Should clauses "c" and "d" give "((a) AND (b))
        // AND ((c) OR (d))". Only the Must, Filter and Should groups contribute text.
        var mergedText = string.Join(" AND ", JoinByOccur(clausesByOccur));

        var parsedQuery = await queryTextParser.ParseAsync(mergedText);
        // A merged text that the parser cannot turn into a query raises an exception that includes
        // the text.
        if (parsedQuery is null)
            throw new InvalidOperationException("Could not merge query: " + mergedText);

        // The merged clause takes the distinct union of all field names, default match kind, occur
        // None and all three flags false.
        return new ParsedQueryClause(parsedQuery, new TextQueryClause(
            mergedText,
            clauses.SelectMany(t => t.FieldNames).Distinct().ToArray(),
            QueryMatchKind.Default,
            QueryOccur.None,
            false,
            false,
            false));
    }

    /// <summary>
    /// 按子句的出现方式分别拼接查询文本
    /// </summary>
    private static IEnumerable<string> JoinByOccur(ILookup<QueryOccur, ParsedQueryClause> clausesByOccur)
    {
        // A lookup returns an empty sequence for a missing key, so absent groups are skipped
        // without error. Groups are emitted in the order Must, Filter, Should.
        var mustClauses = clausesByOccur[QueryOccur.Must].ToArray();
        if (mustClauses is { Length: > 0 })
            yield return Parenthesize(string.Join(" AND ", mustClauses.Select(t => Parenthesize(t.Text))));

        var filterClauses = clausesByOccur[QueryOccur.Filter].ToArray();
        if (filterClauses is { Length: > 0 })
            yield return Parenthesize(string.Join(" AND ", filterClauses.Select(t => Parenthesize(t.Text))));

        var shouldClauses = clausesByOccur[QueryOccur.Should].ToArray();
        if (shouldClauses is { Length: > 0 })
            yield return Parenthesize(string.Join(" OR ", shouldClauses.Select(t => Parenthesize(t.Text))));
    }

    private static string Parenthesize(string text)
    {
        return "(" + text + ")";
    }

    /// <summary>
    /// 构建查询并改写其中的子句
    /// </summary>
    private async Task<(QueryClauseGroup query, QueryBuildScope scope)> BuildQuery(
        QueryTextGroup queryTextGroup,
        SearchOptions searchOptions)
    {
        var builtQuery = await queryBuilder.Build(queryTextGroup, null);

        var scope = new QueryBuildScope(builtQuery, searchOptions);

        // The rewriter is disposed when this method returns. RewriteClauses runs synchronously
        // before that, so every clause is rewritten while it is still alive.
        using var rewriter = queryRewriterFactory.Create(scope);

        return (RewriteClauses(scope, rewriter), scope);
    }

    /// <summary>
    /// 改写查询中的各个子句，没有变化时返回原查询
    /// </summary>
    public QueryClauseGroup RewriteClauses(QueryBuildScope scope, QueryRewriter? rewriter)
    {
        var original = scope.Query;

        var clauses = original.GetClauses()
            .Select((clause, index) => RewriteClause(scope, rewriter, clause, index))
            .ToArray();

        // When every rewritten clause equals the original under default equality, the same group
        // instance is returned instead of a copy.
        if (original is not null && clauses.SequenceEqual(original.GetClauses()))
            return original;

        return new QueryClauseGroup(clauses, null);
    }

    private QueryClause RewriteClause(QueryBuildScope scope, QueryRewriter? rewriter, QueryClause clause, int index)
    {
        // A clause that is already built is reused. Otherwise it is built with the scope's
        // options.
        var builtClause = clause as BuiltQueryClause
                          ?? new BuiltQueryClause(clause, queryBuilder.BuildClause(clause, scope.Options));

        var clauseState = new QueryClauseState(clause);
        // The state is stored by clause position before rewriting, so the rewriter can reach it
        // through the scope.
        scope.ClauseStates[index] = clauseState;

        // This blocks on the asynchronous rewriter. A missing rewriter or a null result falls back
        // to the built clause.
        var rewrittenClause = rewriter?.RewriteAsync(clause, clauseState, scope).GetAwaiter().GetResult();

        return rewrittenClause ?? builtClause;
    }

    /// <summary>
    /// 将查询参数上给出的包含类目录过滤条件与默认的目录过滤条件合并
    /// </summary>
    /// <param name="searchParams">查询参数</param>
    /// <param name="defaultDirectoryFilters">默认的目录过滤条件</param>
    /// <returns></returns>
    private static DirectoryFilter[] MergeDirectoryFilters(
        SearchParams searchParams,
        DirectoryFilter[] defaultDirectoryFilters)
    {
        var directoryFilters = searchParams.DirectoryFilters;

        // A null or empty filter list returns the default array itself rather than a copy.
        if (directoryFilters is not { Length: > 0 })
            return defaultDirectoryFilters;

        // Only Include filters from the request are merged with the defaults. Filters of other
        // types are dropped.
        var includeFilters = DirectoryFilterConverter.Convert(searchParams.DirectoryFilters).Where(t =>
            t.FilterType == DirectoryFilterType.Include
        );

        return DirectoryFilterMerger.Merge(defaultDirectoryFilters, includeFilters).ToArray();
    }
}
