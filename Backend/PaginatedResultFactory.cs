using System.Collections.Generic;
using Priravio.Collections.Pagination;

/// <summary>
/// A page of results: the results, the page asked and the count of all found.
/// </summary>
internal static class PaginatedResultFactory
{
    public static PaginatedResult<T> Create<T>(IList<T> items, Pagination pagination, int total)
    {
        return new PaginatedResult<T>(pagination, total, items);
    }
}
