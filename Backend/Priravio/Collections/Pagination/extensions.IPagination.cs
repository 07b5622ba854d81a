#pragma warning disable CS1591

namespace Priravio.Collections.Pagination;

internal static class IPaginationExtensions
{
    public static PagingPagination ToPagingPagination(this IPagination source)
    {
        return new PagingPagination(source);
    }

    public static int ToPageSize(this IPagination source)
    {
        return new PagingPagination(source).PageSize;
    }

    public static int ToPageIndex(this IPagination source)
    {
        return new PagingPagination(source).PageNumber;
    }

    public static int TotalOfPages(this IPaginatedResult result)
    {
        if (result.Pagination.Total <= 0)
            return 0;

        return (int)Math.Ceiling((double)result.Pagination.Total / result.Pagination.TakeCount);
    }

    public static int ToPageIndex(this ISortablePagination pagination)
    {
        return ToPageIndex(pagination.Pagination);
    }

    /// <summary>
    /// Converts a list into a paginated result using the specified pagination information
    /// and total item count.
    /// </summary>
    /// <typeparam name="T">
    /// Type of items contained in the result.
    /// </typeparam>
    /// <param name="items">
    /// The items to be included in the paginated result.
    /// </param>
    /// <param name="pagination">
    /// Pagination information containing skip and take values.
    /// </param>
    /// <param name="total">
    /// The total number of items matching the query.
    /// </param>
    /// <returns>
    /// A <see cref="PaginatedResult{T}"/> containing the specified items
    /// and pagination metadata, or <c>null</c> if <paramref name="items"/> is null.
    /// </returns>
    public static PaginatedResult<T>? ToPaginated<T>(this IList<T> items, IPagination pagination, int total)
    {
        if (items is null)
            return default;

        return new PaginatedResult<T>(pagination, total, items);
    }

    public static ISortablePagination WithSortCriteria(this ISortablePagination sortable, object key, object value)
    {
        if (sortable is null)
            throw new ArgumentNullException("collection");

        sortable.CustomItems ??= new Dictionary<object, object>();
        sortable.CustomItems[key] = value;
        return sortable;
    }

    public static SortablePagination<T> WithSortCriteria<T>(
        this SortablePagination<T> sortable,
        object key,
        object value
        ) where T : System.Enum
    {
        if (sortable is null)
            throw new ArgumentNullException("collection");

        sortable.CustomItems ??= new Dictionary<object, object>();
        sortable.CustomItems[key] = value;
        return sortable;
    }
}
