/*
 * Holds a paging window in two linked forms, page number with page size and skip with take,
 * keeping each pair in step as either side is set. Setting PageSize or TakeCount updates the
 * other, and setting PageNumber recomputes the skip from the current page size, so the size must
 * be set first. Create builds a window straight from skip and take, and PageNumber is then derived
 * on first read.
 */
using System;
using System.Runtime.CompilerServices;

namespace Priravio.Collections.Pagination
{
	internal class PaginationSpecification : IPagination, ICorePagination, IHasSkipCount, IHasTakeCount
	{
		public PaginationSpecification()
		{ }

		public PaginationSpecification(IPagination pagination)
		{
			this.TakeCount = pagination.TakeCount;
			this.SkipCount = pagination.SkipCount;
			this.MaxTakeCount = pagination.MaxTakeCount;
		}

		public PaginationSpecification(Int32 pageNumber, Int32 pageSize, Int32 maxTakeCount = 1000)
		{
			#region Arguments Check

			if (pageNumber < 0) { throw new ArgumentException("pageNumber must greater than 0", "pageNumber"); }
			if (pageSize <= 0) { throw new ArgumentException("pageSize must greater than 1", "pageSize"); }
			if (maxTakeCount <= 0) { throw new ArgumentException("maxTakeCount", "maxTakeCount must greater than 1"); }

			#endregion

			// MaxTakeCount is assigned before PageSize so the size is clamped to it, and PageSize
			// before PageNumber so the skip uses the real size; page 3 of size 20 gives skip 40
			// and take 20.
			this.MaxTakeCount = maxTakeCount;

			this.PageSize = pageSize;
			this.PageNumber = pageNumber;
		}

		public static PaginationSpecification Create(Int32 skip, Int32 take, Int32 maxTakeCount = 1000)
		{
			return new PaginationSpecification()
			{
				TakeCount = take,
				_skipCount = skip,
				MaxTakeCount = maxTakeCount,
			};
		}

		Int32 _pageNumber = 0;

		public Int32 PageNumber
		{
			get
			{
				// Derived only while no page number is stored: skip 40 and take 20 give 40 / 20 +
				// 1 = 3, which is then kept.
				if (_pageNumber == 0 && _skipCount != 0 && _take != 0)
				{
					_pageNumber = _skipCount / _take + 1;
				}

				return _pageNumber;
			}
			set
			{
				_pageNumber = value < 1 ? 1 : value;
				_skipCount = (_pageNumber - 1) * _pageSize;
			}
		}

		Int32 _pageSize;

		public Int32 PageSize
		{
			get
			{
				return _pageSize;
			}
			set
			{
				#region Arguments Check

				if (value <= 0) { throw new ArgumentException("PageSize must greater than 1", "value"); }

				#endregion

				_pageSize = value > MaxTakeCount ? MaxTakeCount : value;

				_take = _pageSize;
			}
		}

		public Int32 MaxTakeCount { get; set; }

		Int32 _skipCount = 0;

		public Int32 SkipCount
		{
			get
			{
				return _skipCount;
			}
			set
			{
				#region Arguments Check

				if (value < 0) { throw new ArgumentException("Skip must greater than zero", "value"); }

				#endregion

				_skipCount = value;
			}
		}

		Int32 _take = 0;

		public Int32 TakeCount
		{
			get
			{
				return _take;
			}
			set
			{
				#region Arguments Check

				if (value <= 0) { throw new ArgumentException("TakeCount must greater than 1", "value"); }

				#endregion

				_take = value;

				_pageSize = value;
			}
		}
	}
}
