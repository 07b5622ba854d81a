/*
 * Builds UserQuery objects from raw strings, DTOs or parsed clauses and turns them into
 * QueryResult objects carrying the fields used, highlight terms and snippet length. The string
 * path parses against a field set, detects features, compiles inside a disposable scope, then
 * applies any directory filter and result order. The DTO overloads wrap their input step by step
 * (composite DTO, QueryRequest, SearchRequest) until one async overload delegates to
 * BuildUserQueryAsync. Static helpers narrow a directory filter to the directories a query
 * actually searches, so a filter that would keep everything collapses to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Priravio.Collections.Pagination;
using Priravio.Diagnostics;
using VeltaZa.Backend.FileSystem.Contracts.Queries;

namespace VeltaZa.Backend.FileSystem.SearchEngine.Queries;

/// <summary>
/// 查询工厂
/// </summary>
internal partial class FileSystemQueryFactory
{
    /// <summary>
    /// Read once per type so that every GetUsedFields call filters the same array in the same
    /// order.
    /// </summary>
    private static readonly SearchField[] allFields = SearchFields.All;

    private readonly IQuerySyntaxService querySyntaxService;
    private readonly QueryCompiler queryCompiler;
    private readonly IQueryScopeFactory queryScopeFactory;
    /// <summary>
    /// Optional; when null, ExecuteAsync returns results without notifying anyone.
    /// </summary>
    private readonly IQueryResultObserver? resultObserver;
    private readonly SearchRequestResolver searchRequestResolver;
    private readonly ITextAnalyzer textAnalyzer;

    public FileSystemQueryFactory(
        IQuerySyntaxService querySyntaxService
        , QueryCompiler queryCompiler
        , IQueryScopeFactory queryScopeFactory
        , SearchRequestResolver searchRequestResolver
        , ITextAnalyzer textAnalyzer
        , IQueryResultObserver? resultObserver = null
    )
    {
        this.querySyntaxService = querySyntaxService;
        this.queryCompiler = queryCompiler;
        this.resultObserver = resultObserver;
        this.queryScopeFactory = queryScopeFactory;
        this.searchRequestResolver = searchRequestResolver;
        this.textAnalyzer = textAnalyzer;
    }

    public UserQuery CreateUserQuery(string query, SearchMode searchMode)
    {
        // Uses a fixed pagination with the default field set and no directory filter or result
        // order.
        return CreateUserQuery(query, new QueryPagination(0, 100, 1000), searchMode, SearchFieldSet.Default, null, null);
    }

    public Task<UserQuery> CreateUserQueryAsync(SearchRequestDto request)
    {
        return CreateUserQueryAsync(SearchRequest.FromDto(request), null);
    }

    public Task<UserQuery> CreateUserQueryAsync(TextQueryDto textQueryDto, FilterQueryDto? filterQueryDto = null,
        UltraQueryDto? ultraQueryDto = null)
    {
        // The text query always comes first, followed by the filter and then the ultra query when
        // they are given, so the composite keeps that order.
        var items = new List<QueryDto>();
        items.Add(textQueryDto);
        if (filterQueryDto != null)
        {
            items.Add(filterQueryDto);
        }

        if (ultraQueryDto != null)
        {
            items.Add(ultraQueryDto);
        }

        var queryDto = new CompositeQueryDto
        {
            Items = items.ToArray()
        };
        return CreateUserQueryAsync(queryDto);
    }

    public Task<UserQuery> CreateUserQueryAsync(UltraQueryDto ultraQueryDto)
    {
        // Only ultra-mode DTOs are accepted; any other mode fails the assertion before a query is
        // built.
        Assertion.Assert(ultraQueryDto.SearchMode == SearchMode.UltraQuery);
        var queryDto = new CompositeQueryDto
        {
            Items = new QueryDto[] { ultraQueryDto }
        };
        return CreateUserQueryAsync(queryDto);
    }

    public Task<UserQuery> CreateUserQueryAsync(CompositeQueryDto queryDto)
    {
        return CreateUserQueryAsync(new QueryRequest(queryDto));
    }

    public Task<UserQuery> CreateUserQueryAsync(QueryRequest request)
    {
        return CreateUserQueryAsync(new SearchRequest(request, null), null);
    }

    public Task<UserQuery> CreateUserQueryAsync(SearchRequestDto request, SearchContext? context)
    {
        return CreateUserQueryAsync(SearchRequest.FromDto(request), context);
    }

    public async Task<UserQuery> CreateUserQueryAsync(SearchRequest request, SearchContext? context)
    {
        // Keeps only the UserQuery and discards the rest of the build result.
        UserQueryBuildResult buildResult = await BuildUserQueryAsync(request, context);
        return buildResult.UserQuery;
    }

    public UserQuery CreateUserQuery(ParsedQuery parsedQuery, IPagination pagination,
        QueryFeatures features = QueryFeatures.None, SearchDirectory[]? searchDirectories = null,
        SearchDirectory[]? availableDirectories = null, QueryOptions options = QueryOptions.Standard,
        SearchFieldSet fieldSet = SearchFieldSet.FileName)
    {
        return new UserQuery(parsedQuery, pagination, features, searchDirectories, availableDirectories, options, fieldSet);
    }

    public UserQuery CreateUserQuery(string query, IPagination pagination,
        SearchMode searchMode = SearchMode.Default, SearchFieldSet fieldSet = SearchFieldSet.Default,
        DirectoryFilter? directoryFilter = null, ResultOrder? resultOrder = null)
    {
        // The same SearchFieldSet decides which fields are parsed and which field set the
        // UserQuery reports.
        ParsedQuery parsedQuery = ParseQuery(query, fieldSet, searchMode);
        // Features are the union of those implied by the search mode and those found in the parsed
        // clauses.
        QueryFeatures features = QueryFeatureDetector.Detect(searchMode) | QueryFeatureDetector.Detect(parsedQuery.Clauses);
        var settings = new QuerySettings(AnalyzerProfile.Default, features, null, null, QueryOptions.Internal);
        var compileRequest = new QueryCompileRequest(parsedQuery, settings);
        UserQuery userQuery;
        // The scope is disposed once the query has been built, after the filter and order are
        // applied.
        using (QueryScope scope = queryScopeFactory.CreateScope(compileRequest))
        {
            userQuery = new UserQuery(new CompiledQuery(queryCompiler.Compile(compileRequest, scope)), pagination, settings, fieldSet);
            if (directoryFilter != null)
            {
                userQuery.Apply(directoryFilter);
            }

            if (resultOrder != null)
            {
                userQuery.Apply(resultOrder);
            }
        }

        return userQuery;
    }

    /// <summary>
    /// Unlike the instance overload this does not compile anything; each clause is wrapped in a
    /// ScopedClause with the same MatchScope and the UserQuery is built from the parsed form.
    /// </summary>
    public static UserQuery CreateScopedUserQuery(string query, MatchScope matchScope, IPagination pagination,
        SearchMode searchMode = SearchMode.Default, SearchFieldSet fieldSet = SearchFieldSet.Default,
        DirectoryFilter? directoryFilter = null, ResultOrder? resultOrder = null)
    {
        ParsedQuery parsedQuery = ParseQuery(query, fieldSet, searchMode);
        var scopedQuery = new ParsedQuery(parsedQuery.Clauses
            .Select(clause => (QueryClause)new ScopedClause(clause, matchScope))
            .ToArray(), null);
        var userQuery = new UserQuery(scopedQuery, pagination, QueryFeatureDetector.Detect(searchMode), null, null,
            QueryOptions.Standard, fieldSet);
        if (directoryFilter != null)
        {
            userQuery.Apply(directoryFilter);
        }

        if (resultOrder != null)
        {
            userQuery.Apply(resultOrder);
        }

        return userQuery;
    }

    private static ParsedQuery ParseQuery(string query, SearchFieldSet fieldSet, SearchMode searchMode)
    {
        // Maps the field set to field names and hands them to the overload that parses against
        // names.
        string[] fieldNames = SearchFieldSetExtensions.GetFields(fieldSet).Select(field => field.Name).ToArray();
        return ParseQuery(query, fieldNames, searchMode);
    }

    public Task<QueryResult> SearchAsync(string query, SearchMode searchMode = SearchMode.Default)
    {
        return SearchAsync(CreateUserQuery(query, searchMode));
    }

    public Task<QueryResult> SearchAsync(UserQuery userQuery)
    {
        return ExecuteAsync(userQuery);
    }

    /// <summary>
    /// Evaluated lazily: phrase clauses give their own highlight terms, and term-set clauses give
    /// one whole-text term for each TermQuery found when the analyzer builds them into a
    /// BooleanQuery; any other clause, or a term set that builds into some other query type, gives
    /// nothing.
    /// </summary>
    public static IEnumerable<HighlightTerm> GetHighlightTerms(ICollection<QueryClause> clauses, ITextAnalyzer analyzer)
    {
        foreach (QueryClause clause in clauses)
        {
            if (clause is PhraseClause phraseClause)
            {
                foreach (HighlightTerm highlightTerm in phraseClause.HighlightTerms)
                {
                    yield return highlightTerm;
                }
            }
            else if (clause is TermSetClause termSetClause
                     && ClauseQueryBuilder.Build(termSetClause, analyzer) is BooleanQuery booleanQuery)
            {
                foreach (Term term in GetTerms(booleanQuery))
                {
                    string text = term.Text();
                    yield return new HighlightTerm(text, 0, text.Length, HighlightKind.Term);
                }
            }
        }
    }

    /// <summary>
    /// Walks nested BooleanQuery clauses depth-first and yields TermQuery terms in clause order;
    /// clauses of any other query type are skipped.
    /// </summary>
    private static IEnumerable<Term> GetTerms(BooleanQuery query)
    {
        foreach (BooleanClause clause in query.Clauses)
        {
            if (clause.Query is TermQuery termQuery)
            {
                yield return termQuery.Term;
            }
            else if (clause.Query is BooleanQuery booleanQuery)
            {
                foreach (Term term in GetTerms(booleanQuery))
                {
                    yield return term;
                }
            }
        }
    }

    private async Task<QueryResult> ExecuteAsync(UserQuery userQuery)
    {
        CompiledQuery compiledQuery = userQuery.CompiledQuery;
        SearchField[] usedFields = GetUsedFields(compiledQuery);
        // Only the clause-derived terms are kept apart, because the snippet length below is
        // computed from them and not from the semantic terms.
        HighlightTerm[] clauseHighlightTerms = GetHighlightTerms(compiledQuery.ParsedQuery.Clauses, textAnalyzer).ToArray();
        HighlightTerm[] highlightTerms = clauseHighlightTerms
            .Concat(compiledQuery.SemanticQuery?.HighlightTerms ?? Array.Empty<HighlightTerm>())
            .ToArray();
        var result = new QueryResult(userQuery, usedFields, highlightTerms, compiledQuery.SemanticQuery,
            compiledQuery.Metrics, null);
        result.ApplyDirectoryFilter(userQuery.DirectoryFilter);
        // A snippet length of 0 means none was set, so one is derived from the clause terms and
        // the query text.
        if (userQuery.SnippetLength == 0)
        {
            result.SetSnippetLength(SnippetLengthCalculator.Calculate(clauseHighlightTerms, userQuery.QueryText));
        }
        else
        {
            result.SetSnippetLength(userQuery.SnippetLength);
        }

        if (resultObserver != null)
        {
            // The observer is awaited before the result is returned, so callers see the result
            // only after it has been notified.
            await resultObserver.OnResultAsync(result);
        }

        return result;
    }

    public QueryAnalysis AnalyzeQuery(string query)
    {
        return querySyntaxService.Analyze(query);
    }

    /// <summary>
    /// The new result takes its highlight terms from the match scope instead of the original
    /// result, and no directory filter is applied to it here.
    /// </summary>
    public QueryResult CreateScopedResult(QueryResult result, SearchField[] fields, MatchScope matchScope)
    {
        return new QueryResult(result.UserQuery, fields, MatchScope.GetHighlightTerms(matchScope),
            result.SemanticQuery, result.Metrics, null);
    }

    public void ApplyDirectoryFilter(UserQuery userQuery, QueryResult result)
    {
        DirectoryFilter? directoryFilter = GetEffectiveDirectoryFilter(userQuery);
        result.ApplyDirectoryFilter(directoryFilter);
    }

    public static SearchDirectory[]? GetRestrictedDirectories(UserQuery userQuery)
    {
        SearchDirectory[]? searchDirectories = userQuery.SearchDirectories;
        // When the searched and available directories have the same count, or both are null,
        // nothing counts as restricted and null is returned; for example 3 of 3 gives null and 2
        // of 3 gives the 2.
        if (searchDirectories?.Length == userQuery.AvailableDirectories?.Length)
        {
            return null;
        }

        return searchDirectories;
    }

    /// <summary>
    /// Returns null when there is no filter or when none of its entries matches a searched
    /// directory.
    /// </summary>
    public static DirectoryFilter? GetEffectiveDirectoryFilter(UserQuery userQuery)
    {
        DirectoryFilter? directoryFilter = userQuery.DirectoryFilter;
        if (directoryFilter == null)
        {
            return null;
        }

        DirectoryFilterEntry[]? entries = GetMatchingEntries(directoryFilter, userQuery.SearchDirectories);
        if (entries == null || entries.Length == 0)
        {
            return null;
        }

        return new DirectoryFilter(entries);
    }

    /// <summary>
    /// Same as the UserQuery overload but reads the filter from the result, while the directories
    /// still come from the result's UserQuery.
    /// </summary>
    public static DirectoryFilter? GetEffectiveDirectoryFilter(QueryResult result)
    {
        DirectoryFilter? directoryFilter = result.DirectoryFilter;
        if (directoryFilter == null)
        {
            return null;
        }

        DirectoryFilterEntry[]? entries = GetMatchingEntries(directoryFilter, result.UserQuery.SearchDirectories);
        if (entries == null || entries.Length == 0)
        {
            return null;
        }

        return new DirectoryFilter(entries);
    }

    /// <summary>
    /// Keeps only includes and excludes whose directory matches a searched directory. When every
    /// searched directory is included the includes are dropped, since they would filter nothing: 2
    /// directories with 2 matching includes and 1 matching exclude gives only the exclude. Null is
    /// returned when nothing is left.
    /// </summary>
    public static DirectoryFilterEntry[]? GetMatchingEntries(DirectoryFilter directoryFilter, SearchDirectory[]? searchDirectories)
    {
        if (directoryFilter == null)
        {
            throw new ArgumentNullException(nameof(directoryFilter));
        }

        // A null directory list is treated as empty, so no entry matches and the method returns
        // null.
        SearchDirectory[] directories = searchDirectories ?? Array.Empty<SearchDirectory>();
        DirectoryFilterEntry[] includes = directoryFilter?.Includes?
            .Where(entry => directories.Any(directory => IsSameDirectory(directory, entry)))
            .ToArray() ?? Array.Empty<DirectoryFilterEntry>();
        // With null searchDirectories the length comparison is false, so the includes are kept as
        // they are (and are empty anyway).
        DirectoryFilterEntry[] effectiveIncludes = includes.Length == searchDirectories?.Length
            ? Array.Empty<DirectoryFilterEntry>()
            : includes;
        IEnumerable<DirectoryFilterEntry> excludes = directoryFilter?.Excludes?
            .Where(entry => directories.Any(directory => IsSameDirectory(directory, entry)))
            ?? Array.Empty<DirectoryFilterEntry>();
        DirectoryFilterEntry[] entries = effectiveIncludes.Concat(excludes).ToArray();
        return entries.Length > 0 ? entries : null;
    }

    private static bool IsSameDirectory(SearchDirectory searchDirectory, DirectoryFilterEntry entry)
    {
        return PathHelper.IsSameDirectory(searchDirectory.Directory, entry.Directory);
    }

    /// <summary>
    /// Keeps the field order of allFields, taking only fields whose names the compiled query
    /// reports as used.
    /// </summary>
    private SearchField[] GetUsedFields(CompiledQuery compiledQuery)
    {
        return allFields.Where(field => compiledQuery.UsesField(field.Name)).ToArray();
    }
}
