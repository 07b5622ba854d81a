using System.Diagnostics.CodeAnalysis;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[gh_eval_bfd]
	internal class PagedQuery : gh_eval_ara
	{
		public gh_eval_aca Pagination
		{
			get
			{
				return this.pagination;
			}
			set
			{
				this.pagination = value;
			}
		}

		public PagedQuery()
		{
		}

		[SetsRequiredMembers]
		public PagedQuery(gh_eval_ara query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(gh_eval_aq9 query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(gh_eval_j3 query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		public static PagedQuery From(CustomQuery query)
		{
			return new PagedQuery((gh_eval_ara)query.Custom, query.Pagination);
		}

		public static PagedQuery Create(gh_eval_jr timeRange, string query, gh_eval_jv mode = default, gh_eval_aca pagination = null)
		{
			return new PagedQuery(gh_eval_a1w.eval_a(timeRange, query, mode), pagination);
		}

		private gh_eval_aca pagination;
	}
}
