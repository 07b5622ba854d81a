/*
 * Adds optional pagination to a boolean search condition. Each constructor passes its condition,
 * file search criteria or text group to the base constructor, then stores the pagination, which is
 * null unless given. From turns a CustomQuery into a PagedQuery and keeps both its condition and
 * its pagination. Create first builds a text group from a time range, query text and match mode.
 */
using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.FileSystem.Searching;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class PagedQuery : BoolSearchCondition
	{
		public Priravio.Collections.Pagination.Pagination Pagination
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

		/// <summary>
		/// Leaves pagination null; the inherited condition must then be set by the caller.
		/// </summary>
		public PagedQuery()
		{
		}

		[SetsRequiredMembers]
		public PagedQuery(BoolSearchCondition query, Priravio.Collections.Pagination.Pagination pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(FileSearchCriteria query, Priravio.Collections.Pagination.Pagination pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		[SetsRequiredMembers]
		public PagedQuery(SearchTextGroup query, Priravio.Collections.Pagination.Pagination pagination = null) : base(query)
		{
			Pagination = pagination;
		}

		public static PagedQuery From(CustomQuery query)
		{
			return new PagedQuery(query.Custom, query.Pagination);
		}

		/// <summary>
		/// Unlike CustomQuery.Create, this factory lets the caller pass pagination directly.
		/// </summary>
		public static PagedQuery Create(SearchTimeRange timeRange, string query, KeywordMatchOptions mode = default, Priravio.Collections.Pagination.Pagination pagination = null)
		{
			return new PagedQuery(SearchTextGroups.CreateGroup(timeRange, query, mode), pagination);
		}

		private Priravio.Collections.Pagination.Pagination pagination;
	}
}
