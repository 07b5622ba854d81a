/*
 * Holds a query filter together with a gh_eval_f6 data value for a page request.
 */
namespace VeltaZa.Core.Lucene
{
	class LuceneModel_PageParam
	{
		private IndexAliasQueryFilter filter;
		private gh_eval_f6 data;

		/// <summary>
		/// Only the filter is set here; Data keeps its default until it is assigned.
		/// </summary>
		public LuceneModel_PageParam(IndexAliasQueryFilter filter)
		{
			this.Filter = filter;
		}

		public IndexAliasQueryFilter Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
				this.filter = value;
			}
		}

		public gh_eval_f6 Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
	}
}
