using System;

namespace Priravio.Collections.Pagination
{
	/// <summary>
	/// The pagination of a result: skip and take counts with the total number of records.
	/// </summary>
	public class Pagination : PaginationBase
	{
		public Pagination()
		{ }

		public Pagination(IPagination pagination, Int32 total)
			: base(pagination, total)
		{ }

		public Pagination(Int32 skipCount, Int32 takeCount, Int32 maxTakeCount = 1000)
			: base(new OffsetPagination(skipCount, takeCount, maxTakeCount), 0)
		{ }
	}
}
