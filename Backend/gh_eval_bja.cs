/*
 * Extension helpers for EF Core queries: one runs a paged query, the other wraps a navigation
 * Include for gh_eval_acl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Priravio.Collections.Pagination;

internal static class QueryableExtensions
{
    public static async Task<PaginatedResult<T>> ToPaginatedResultAsync<T>(this IQueryable<T> query, IPagination pagination)
    {
        // The count is taken over the full, unpaged query, so totalCount is the overall total. The
        // page is then fetched in a second query.
        int totalCount = await EntityFrameworkQueryableExtensions.CountAsync<T>(query, default(CancellationToken));
        List<T> items = await gh_eval_acd.eval_a<T>(query, pagination).ToListAsync(default(CancellationToken));
        return new PaginatedResult<T>(pagination, totalCount, items);
    }

    public static IDisposable AddInclude<TEntity, TProperty>(this gh_eval_acl<TEntity> source, Expression<Func<TEntity, TProperty>> navigation) where TEntity : class where TProperty : class
    {
        // Returns whatever IDisposable eval_rt gives back for this Include step.
        return source.eval_rt((IQueryable<TEntity> query) => EntityFrameworkQueryableExtensions.Include<TEntity, TProperty>(query, navigation));
    }
}
