namespace Priravio.Collections.Pagination;

/// <summary>
/// A query specification that may carry a pagination.
/// </summary>
public interface IPaginationSpecification
{
    /// <summary>The pagination to apply, or null to return all records.</summary>
    IPagination? GetPagination();
}
