/*
 * Describes one search aimed at a single engine source, built from a query text group and optional
 * pagination, directory filters and source filters. The first constructor wraps the plain query
 * group in a MultiSearchQueryTextGroup and builds a MultiSearchRequestSingleField in Single build
 * mode. It then chains to the second constructor, which hands the query, pagination, build mode
 * and filter content mode to the base type. The second constructor stores the single-field request
 * and reads its directory and source filters back through that request's getter methods. ListRule,
 * SortRule and SearchObjectMode are set by no constructor and keep their defaults until assigned.
 */
using System.Diagnostics;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem.Contracts.Core;
using VeltaZa.Backend.FileSystem.Contracts.Search;
using VeltaZa.Backend.FileSystem.Search.PostProcess.PreFilter;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

/// <summary>
/// The debugger shows the query text and the aggregated field names through these base-type
/// members.
/// </summary>
[DebuggerDisplay("Query = {GetQueryText()}, Fields = {QueryAggregated.GetFieldNames()}")]
internal class MultiSearchRequestAggregated : SearchRequestAggregated
{
    #region Fields, Constant

    /// <summary>
    /// Set once by the second constructor, and both constructors pass through it.
    /// </summary>
    private readonly MultiSearchRequestSingleField _requestNonTag;
    /// <summary>
    /// Non-nullable in type but null after construction until a caller assigns ListRule, and the
    /// same holds for _sortRule.
    /// </summary>
    private IListRule _listRule;
    private SearchResultPrefer _searchResultPrefer;
    private SearchObjectMode _searchObjectMode;
    private ISortRule _sortRule;
    private FilterLocationSettings[]? _directoryFilters;
    private FilterLocationSettings[]? _sourceFilters;

    #endregion

    #region Constructor

    public MultiSearchRequestAggregated(
        QueryTextGroup queryTextGroup,
        IPagination? paginationState,
        MultiSearchEngineSource source,
        FilterLocationSettings[]? directoryFilters = null,
        FilterLocationSettings[]? sourceFilters = null,
        FilterContentModes filterContentMode = FilterContentModes.Default,
        SearchResultPrefer searchResultPrefer = SearchResultPrefer.Any
    )
        : this(
            new MultiSearchQueryTextGroup(queryTextGroup),
            paginationState,
            new MultiSearchRequestSingleField(
                QueryBuildMode.Single,
                source,
                directoryFilters,
                sourceFilters,
                filterContentMode
            ),
            searchResultPrefer
        )
    {
        // The chained constructor has already run, so these assignments replace what it set: the
        // filters become the caller's arrays rather than the values read back from the
        // single-field request.
        OnSetPaginationState(paginationState);
        DirectoryFilters = directoryFilters;
        SourceFilters = sourceFilters;
        SearchResultPrefer = searchResultPrefer;
    }

    public MultiSearchRequestAggregated(
        MultiSearchQueryTextGroup queryTextGroup,
        IPagination? paginationState,
        MultiSearchRequestSingleField searchRequest,
        SearchResultPrefer searchResultPrefer = SearchResultPrefer.Any
    )
        : base(
            queryTextGroup,
            paginationState,
            searchRequest.QueryBuildMode,
            searchRequest.FilterContentMode
        )
    {
        // Stored before any property is set, so the request is available while the rest of the
        // constructor runs.
        _requestNonTag = searchRequest;
        OnSetPaginationState(paginationState);
        // Filters are taken from the single-field request, not from separate arguments, so they
        // match what that request was built with.
        DirectoryFilters = searchRequest.GetDirectoryFilters();
        SourceFilters = searchRequest.GetSourceSearchFilters();
        SearchResultPrefer = searchResultPrefer;
    }

    #endregion

    #region Methods

    #region Nonpublic

    #endregion

    #region Public

    #endregion

    #endregion
    public IListRule ListRule
    {
        get => _listRule;
        set => _listRule = value;
    }
    public SearchResultPrefer SearchResultPrefer
    {
        get => _searchResultPrefer;
        set => _searchResultPrefer = value;
    }
    public SearchObjectMode SearchObjectMode
    {
        get => _searchObjectMode;
        set => _searchObjectMode = value;
    }
    public ISortRule SortRule
    {
        get => _sortRule;
        set => _sortRule = value;
    }
    public FilterLocationSettings[]? DirectoryFilters
    {
        get => _directoryFilters;
        set => _directoryFilters = value;
    }
    public FilterLocationSettings[]? SourceFilters
    {
        get => _sourceFilters;
        set => _sourceFilters = value;
    }
}
