/*
 * Applies a paging window to a LINQ query as Skip then Take, and builds a paginated result pairing
 * one page of rows with the total row count.
 */
using System;
using System.Linq;
using Priravio.Collections.Pagination;

namespace Priravio.Linq
{
	internal static class PaginationQueryableExtensions
	{
		public static PaginatedResult<TEntity> ToPaginatedResult<TEntity>(this IQueryable<TEntity> query, IPagination pagination)
		{
			#region Count

			Int32 total;
			// Counted before paging, so the total covers every matching row rather than just the
			// page.
			total = query.Count();

			#endregion

			return new PaginatedResult<TEntity>(pagination,
				totalRecord: total,
				results: query.Paged(pagination).ToList()
			);
		}

		public static IQueryable<TEntity> Paged<TEntity>(this IQueryable<TEntity> query, IPaginationSpecification specification)
		{
			IPagination pagination = specification.GetPagination();
			// With no pagination the query is returned unpaged.
			if (pagination != null)
			{
				return query.Paged(pagination);
			}

			return query;
		}

		public static IQueryable<TEntity> Paged<TEntity>(this IQueryable<TEntity> query, IPagination pagination)
		{
			return query.Skip(pagination.SkipCount).Take(pagination.TakeCount);
		}
	}
}
