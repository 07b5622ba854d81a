/*
 * Adds paging and condition-guarded filtering to LINQ queries, throwing ArgumentNullException on a
 * null query before any operator is composed. The generic TQuery overloads are not extension
 * methods. They cast the composed query back to the caller's query type, which throws
 * InvalidCastException if the provider returns a different IQueryable type.
 */
using System.Linq.Expressions;

namespace Priravio.Core.LinqHelper;

public static class QueryExtensions
{
    public static IQueryable<T> Paging<T>(this IQueryable<T> query, int skip, int take)
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        // Skip is applied before Take, so skip 20 and take 10 yields the 21st to 30th items in the
        // query's current order.
        return query.Skip(skip).Take(take);
    }

    public static TQuery Paging<T, TQuery>(TQuery query, int skip, int take) where TQuery : IQueryable<T>
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        return (TQuery)query.Skip(skip).Take(take);
    }

    public static IQueryable<T> Where<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> @where)
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        // When condition is false the predicate is never passed to Queryable.Where, so the query
        // is returned as it was.
        return condition ? query.Where(where) : query;
    }

    public static TQuery Where<T, TQuery>(TQuery query, bool condition, Expression<Func<T, bool>> @where)
        where TQuery : IQueryable<T>
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        return condition ? (TQuery)query.Where(where) : query;
    }

    /// <summary>
    /// In this overload the predicate's int argument is the element's index in the source sequence.
    /// </summary>
    public static IQueryable<T> Where<T>(this IQueryable<T> query, bool condition, Expression<Func<T, int, bool>> @where)
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        return condition ? query.Where(where) : query;
    }

    public static TQuery Where<T, TQuery>(TQuery query, bool condition, Expression<Func<T, int, bool>> @where)
        where TQuery : IQueryable<T>
    {
        if (query == null) throw new ArgumentNullException(nameof(query));
        return condition ? (TQuery)query.Where(where) : query;
    }
}
