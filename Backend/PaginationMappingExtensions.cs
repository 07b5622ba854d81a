/*
 * Maps a page of items to another element type while passing its pagination data through
 * unchanged. The two overloads build the same result and differ only in which argument is the
 * extension receiver.
 */
using Priravio.Collections.Pagination;
using System.Collections.Generic;

internal static class PaginationMappingExtensions
{
    public static PaginatedResult<TDestination> MapPage<TSource, TDestination>(this IObjectMapper mapper, IPagedResult<TSource> page)
    {
        // Items are handed to the mapper as IList and come back as a List that the new page wraps.
        return new PaginatedResult<TDestination>(page.Pagination, mapper.Map<IList<TSource>, List<TDestination>>(page.Items));
    }

    public static PaginatedResult<TDestination> MapPage<TSource, TDestination>(this IPagedResult<TSource> page, IObjectMapper mapper)
    {
        return new PaginatedResult<TDestination>(page.Pagination, mapper.Map<IList<TSource>, List<TDestination>>(page.Items));
    }
}
