/*
 * Wraps a custom search condition with optional pagination so it can travel as a search argument.
 * The Create overloads build the condition from a time range and query text, from an existing
 * condition, or from a text group, and all of them leave pagination null. GetTimeRange reads the
 * range from the wrapped condition.
 */
using System.Diagnostics.CodeAnalysis;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[MarkerAttribute]
	internal class CustomQuery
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
		/// Required, so callers using the parameterless constructor must set Custom in an object
		/// initializer.
		/// </summary>
		public required CustomSearchCondition Custom
		{
			get
			{
				return this.custom;
			}
			set
			{
				this.custom = value;
			}
		}

		public CustomQuery()
		{
		}

		/// <summary>
		/// Marks Custom as satisfied, so this constructor needs no initializer; pagination defaults
		/// to null.
		/// </summary>
		[SetsRequiredMembers]
		public CustomQuery(CustomSearchCondition custom, Priravio.Collections.Pagination.Pagination pagination = null)
		{
			Custom = custom;
			Pagination = pagination;
		}

		public static CustomQuery Create(SearchTimeRange timeRange, string query, KeywordMatchOptions mode = default)
		{
			return new CustomQuery(CustomSearchCondition.Create(timeRange, query, mode), null);
		}

		public static CustomQuery Create(CustomSearchCondition custom)
		{
			return new CustomQuery(custom, null);
		}

		public static CustomQuery Create(SearchTextGroup value)
		{
			return new CustomQuery(new CustomSearchCondition(value), null);
		}

		/// <summary>
		/// Delegates to Custom, so Custom must hold a condition before this is called.
		/// </summary>
		public SearchTimeRange GetTimeRange()
		{
			return Custom.GetTimeRange();
		}

		private Priravio.Collections.Pagination.Pagination pagination;

		private CustomSearchCondition custom;
	}
}
