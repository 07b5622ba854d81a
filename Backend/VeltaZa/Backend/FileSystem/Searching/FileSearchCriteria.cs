#nullable disable
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Searching;

[MarkerAttribute]
internal class FileSearchCriteria
{
    private readonly SearchTextGroup _queryTextGroup;
    private readonly SearchTextGroup _extraQueryGroup;

    private VeltaZa.FileSystem.Searching.SearchScope _scope;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSearchCriteria"/> class.
    /// </summary>
    public FileSearchCriteria()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSearchCriteria"/> class.
    /// </summary>
    /// <param name="queryTextGroup">The query text group.</param>
    public FileSearchCriteria(SearchTextGroup queryTextGroup)
    {
        QueryTextGroup = queryTextGroup;
    }

    /// <summary>
    /// Gets the query text group.
    /// </summary>
    /// <value>The query text group.</value>
    public required SearchTextGroup QueryTextGroup
    {
        get
        {
            return _queryTextGroup;
        }

        init
        {
            _queryTextGroup = value;
        }
    }

    public SearchTextGroup ExtraQueryGroup
    {
        get
        {
            return _extraQueryGroup;
        }

        init
        {
            _extraQueryGroup = value;
        }
    }

    public VeltaZa.FileSystem.Searching.SearchScope Scope
    {
        get
        {
            return _scope;
        }

        set
        {
            _scope = value;
        }
    }

    public string[] AllowExtensions { get; set; }

    public DirectoryFilter[] DirectoryFilters { get; set; }

    /// <summary>
    /// Gets or sets the sort.
    /// </summary>
    /// <value>The sort.</value>
    public global::SortField Sort { get; set; }

    /// <summary>
    /// Gets or sets the result prefer.
    /// </summary>
    /// <value>The result prefer.</value>
    public ResultPrefer ResultPrefer { get; set; }

    /// <summary>
    /// Gets the query text.
    /// </summary>
    /// <returns>The query text built from the query text group items.</returns>
    public SearchTimeRange GetQueryText()
    {
        if (QueryTextGroup == null)
        {
            return SearchTimeRange.Empty;
        }

        var items = QueryTextGroup.Items;

        if (items != null && items.Length > 0)
        {
            return SearchTextGroups.GetTimeRange(items);
        }
        else
        {
            return SearchTimeRange.Empty;
        }
    }
}
