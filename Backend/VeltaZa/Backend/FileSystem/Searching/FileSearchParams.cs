#nullable disable
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Searching;

/// <summary>
/// Represents file search parameters with pagination settings.
/// </summary>
[MarkerAttribute]
internal class FileSearchParams : FileSearchCriteria
{
    private Priravio.Collections.Pagination.Pagination _pagination;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSearchParams"/> class.
    /// </summary>
    public FileSearchParams()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileSearchParams"/> class.
    /// </summary>
    /// <param name="queryTextGroup">The query text group.</param>
    public FileSearchParams(SearchTextGroup queryTextGroup)
        : base(queryTextGroup)
    {
    }

    /// <summary>
    /// Gets or sets the pagination.
    /// </summary>
    /// <value>The pagination.</value>
    public Priravio.Collections.Pagination.Pagination Pagination
    {
        get
        {
            return _pagination;
        }

        set
        {
            _pagination = value;
        }
    }
}
