/*
 * Maps the items of a paged result to another type while keeping its pagination unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priravio.Collections.Pagination;

namespace Priravio.Linq
{
	internal static class PaginatedResultExtensions
	{
		public static PaginatedResult<TTarget> Select<TSource, TTarget>(this PaginatedResult<TSource> input, Func<TSource, TTarget> converter)
		{
			#region Arguments Check

			if (input == null) { throw new ArgumentNullException("obj"); }
			if (converter == null) { throw new ArgumentNullException("converter"); }

			#endregion

			// Null items stay null rather than becoming an empty list; ToList runs the converter
			// on every item at once.
			List<TTarget> target = null;
			if (input.Items != null)
			{
				target = input.Items.Select(converter).ToList();
			}

			return new PaginatedResult<TTarget>(input.Pagination,
				target);
		}
	}
}
