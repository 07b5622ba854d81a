/*
 * Holds the settings of one multi-engine search request: the query text group, sort, allowed
 * extensions, directory filters and result preference inherited from the base type, plus an id,
 * the engine sources, a wait-all flag, a trash-bin flag and pagination state. The copy constructor
 * first runs the base-copy constructor for the inherited members and then copies the five members
 * declared here. Copies are shallow, so a copy and its source share the same SearchEngineSources
 * array. Because these constructors carry SetsRequiredMembers, the compiler does not check that
 * they assign every required member of the base type.
 */
using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.FileSystem.Contracts.Core;
using VeltaZa.Backend.FileSystem.Contracts.Search;
using VeltaZa.Backend.FileSystem.Search.PostProcess.PreFilter;
using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.FileSystem.Search.QueryRequests;

internal class MultiSearchRequest : MultiSearchRequestBase
{
    #region Fields, Constant

    private string? _id;
    private MultiSearchEngineSource[]? _searchEngineSources;
    /// <summary>
    /// Starts false, and only the full copy constructor or the setter changes it.
    /// </summary>
    private bool _waitAll;
    /// <summary>
    /// Starts true, so a request built by the default, base-copy or query-group constructor has
    /// this flag set until a caller clears it.
    /// </summary>
    private bool _ignoreTrashBin = true;
    private SearchPaginationState? _paginationState;

    #endregion

    #region Constructor

    public MultiSearchRequest()
    {
    }

    [SetsRequiredMembers]
    public MultiSearchRequest(MultiSearchRequest multiSearchRequest)
        : this((MultiSearchRequestBase)multiSearchRequest)
    {
        Id = multiSearchRequest.Id;
        PaginationState = multiSearchRequest.PaginationState;
        SearchEngineSources = multiSearchRequest.SearchEngineSources;
        WaitAll = multiSearchRequest.WaitAll;
        IgnoreTrashBin = multiSearchRequest.IgnoreTrashBin;
    }

    /// <summary>
    /// Copies only the five inherited members, so Id, SearchEngineSources, WaitAll, IgnoreTrashBin
    /// and PaginationState keep their defaults.
    /// </summary>
    [SetsRequiredMembers]
    public MultiSearchRequest(MultiSearchRequestBase source)
    {
        QueryTextGroup = source.QueryTextGroup;
        Sort = source.Sort;
        AllowExtensions = source.AllowExtensions;
        DirectoryFilters = source.DirectoryFilters;
        ResultPrefer = source.ResultPrefer;
    }

    /// <summary>
    /// Assigns only QueryTextGroup, and every other member keeps its default.
    /// </summary>
    [SetsRequiredMembers]
    public MultiSearchRequest(QueryTextGroup queryTextGroup)
    {
        QueryTextGroup = queryTextGroup;
    }

    #endregion

    #region Methods

    #region Nonpublic

    #endregion

    #region Public

    #endregion

    #endregion
    public string? Id
    {
        get => _id;
        set => _id = value;
    }
    public MultiSearchEngineSource[]? SearchEngineSources
    {
        get => _searchEngineSources;
        set => _searchEngineSources = value;
    }

    public bool WaitAll
    {
        get => _waitAll;
        set => _waitAll = value;
    }

    public bool IgnoreTrashBin
    {
        get => _ignoreTrashBin;
        set => _ignoreTrashBin = value;
    }

    public SearchPaginationState? PaginationState
    {
        get => _paginationState;
        set => _paginationState = value;
    }
}
