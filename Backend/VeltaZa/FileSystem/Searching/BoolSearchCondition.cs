#nullable disable

using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.FileSystem.Searching;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// What a search asks for (BoolSearchCondition): its texts, the folders and extensions it is kept to, and the engines it asks.
/// </summary>
internal class BoolSearchCondition
{
    public BoolSearchCondition()
    {
    }

    [SetsRequiredMembers]
    public BoolSearchCondition(BoolSearchCondition other)
    {
        QueryTextGroup = other.QueryTextGroup;
        ExtraQueryGroup = other.ExtraQueryGroup;
        Scope = other.Scope;
        AllowExtensions = other.AllowExtensions;
        DirectoryFilters = other.DirectoryFilters;
        Sort = other.Sort;
        ResultPrefer = other.ResultPrefer;
        SearchEngineSources = other.SearchEngineSources;
        WaitAll = other.WaitAll;
        IgnoreTrashBin = other.IgnoreTrashBin;
        PaginationState = other.PaginationState;
    }

    [SetsRequiredMembers]
    public BoolSearchCondition(FileSearchCriteria criteria)
    {
        QueryTextGroup = criteria.QueryTextGroup;
        ExtraQueryGroup = criteria.ExtraQueryGroup;
        Scope = criteria.Scope;
        AllowExtensions = criteria.AllowExtensions;
        DirectoryFilters = criteria.DirectoryFilters;
        Sort = criteria.Sort;
        ResultPrefer = criteria.ResultPrefer;
    }

    [SetsRequiredMembers]
    public BoolSearchCondition(SearchTextGroup queryTextGroup)
    {
        QueryTextGroup = queryTextGroup;
    }

    public required SearchTextGroup QueryTextGroup { get; init; }

    public SearchTextGroup ExtraQueryGroup { get; init; }

    public SearchScope Scope { get; set; }

    public string[] AllowExtensions { get; set; }

    public DirectoryFilter[] DirectoryFilters { get; set; }

    public global::SortField Sort { get; set; }

    public ResultPrefer ResultPrefer { get; set; }

    /// <summary>
    /// Gets or sets the engines asked.
    /// </summary>
    public SearchEngineSource[] SearchEngineSources { get; set; }

    /// <summary>
    /// Gets or sets whether the search waits for all the engines asked.
    /// </summary>
    public bool WaitAll { get; set; }

    /// <summary>
    /// Gets or sets whether the files in the trash are left out.
    /// </summary>
    public bool IgnoreTrashBin { get; set; }

    /// <summary>
    /// Gets or sets where the paging of an earlier search stopped (the search continues from there).
    /// </summary>
    public SearchPagingState PaginationState { get; set; }
}
