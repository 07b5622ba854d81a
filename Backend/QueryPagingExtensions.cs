/*
 * Adds chainable paging to NHibernate queries by setting the first-result offset and the row limit
 * on the query, then returning that same query.
 */
using NHibernate;

internal static class QueryPagingExtensions{
    public static IQuery Range(this IQuery query,int firstResult,int maxResults){
        query.SetFirstResult(firstResult).SetMaxResults(maxResults);
        return query;
    }
    public static IQuery Page(this IQuery query,int pageNumber,int pageSize){
        // Page numbers start at 1, and any value of 1 or less maps to offset 0. For example, page
        // 3 with size 20 starts at offset 40.
        query.SetFirstResult((pageNumber <= 1 ? 0 : pageNumber - 1) * pageSize);
        query.SetMaxResults(pageSize);
        return query;
    }
    public static ISQLQuery Page(this ISQLQuery query,int pageNumber,int pageSize){
        query.SetFirstResult((pageNumber <= 1 ? 0 : pageNumber - 1) * pageSize);
        query.SetMaxResults(pageSize);
        return query;
    }
}
