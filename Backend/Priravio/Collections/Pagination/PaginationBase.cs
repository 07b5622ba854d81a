/*
 * Holds paging counts for one result page; the copying constructor takes skip, take and
 * maximum-take from a request and adds the total.
 */
using System;

namespace Priravio.Collections.Pagination
{
	public class PaginationBase : IPagination, ICorePagination, IHasSkipCount, IHasTakeCount
	{
		public PaginationBase()
		{ }

		public PaginationBase(IPagination pagination, Int32 total)
		{
			#region Arguments Check

			if (pagination == null) { throw new ArgumentNullException("pagination"); }

			#endregion

			this.SkipCount = pagination.SkipCount;
			this.TakeCount = pagination.TakeCount;
			this.MaxTakeCount = pagination.MaxTakeCount;

			this.Total = total;
		}

		public Int32 SkipCount { get; set; }

		public Int32 TakeCount { get; set; }

		/// <summary>
		/// Settable only through the copying constructor; otherwise it stays zero.
		/// </summary>
		public Int32 MaxTakeCount { get; private set; }

		public Int32 Total { get; set; }
	}
}
