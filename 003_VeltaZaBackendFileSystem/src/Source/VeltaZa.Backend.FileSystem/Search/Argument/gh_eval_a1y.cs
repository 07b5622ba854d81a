using System.Diagnostics.CodeAnalysis;

namespace VeltaZa.Backend.FileSystem.Search.Argument
{
	[gh_eval_bfd]
	internal class CustomQuery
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

		public required gh_eval_a1x Custom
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

		[SetsRequiredMembers]
		public CustomQuery(gh_eval_a1x custom, gh_eval_aca pagination = null)
		{
			Custom = custom;
			Pagination = pagination;
		}

		public static CustomQuery Create(gh_eval_jr timeRange, string query, gh_eval_jv mode = default)
		{
			return new CustomQuery(gh_eval_a1x.eval_b(timeRange, query, mode), null);
		}

		public static CustomQuery Create(gh_eval_a1x custom)
		{
			return new CustomQuery(custom, null);
		}

		public static CustomQuery Create(gh_eval_j3 value)
		{
			return new CustomQuery(new gh_eval_a1x(value), null);
		}

		public gh_eval_jr GetTimeRange()
		{
			return Custom.eval_b();
		}

		private gh_eval_aca pagination;

		private gh_eval_a1x custom;
	}
}
