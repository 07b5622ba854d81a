/*
 * Pairs a query filter with a URL; the download routine reads the URL from it, and Create builds
 * one from loose filter settings.
 */
namespace VeltaZa.Core.Lucene
{
	class LuceneModel_Bookmark
	{
		private IndexAliasQueryFilter filter;
		private string url;

		public LuceneModel_Bookmark(IndexAliasQueryFilter filter, string url)
		{
			this.SetFilter(filter);
			this.SetUrl(url);
		}

		public IndexAliasQueryFilter GetFilter()
		{
			return this.filter;
		}

		public void SetFilter(IndexAliasQueryFilter value)
		{
			this.filter = value;
		}

		public string GetUrl()
		{
			return this.url;
		}

		public void SetUrl(string value)
		{
			this.url = value;
		}

		/// <summary>
		/// Arguments are reordered to match IndexAliasQueryFilter's constructor (name, alias,
		/// field, weight), and the filter's values stay null.
		/// </summary>
		public static LuceneModel_Bookmark Create(string name, float weight, string url, string field, string alias)
		{
			return new LuceneModel_Bookmark(new IndexAliasQueryFilter(name, alias, field, weight), url);
		}
	}
}
