using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.FileSystem.Searching;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class PagedQuery : BoolSearchCondition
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
		public PagedQuery(BoolSearchCondition query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(FileSearchCriteria query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(SearchTextGroup query, gh_eval_aca pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		public static PagedQuery From(CustomQuery query)
		{
			return new PagedQuery((BoolSearchCondition)query.Custom, query.Pagination);
		}

		public static PagedQuery Create(SearchTimeRange timeRange, string query, KeywordMatchOptions mode = default, gh_eval_aca pagination = null)
		{
			return new PagedQuery(SearchTextGroups.CreateGroup(timeRange, query, mode), pagination);
		}

		private gh_eval_aca pagination;
	}
}
