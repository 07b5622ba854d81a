/*
 * Holds the field to search and keywords; keywords are also excluded from results.
 */
namespace VeltaZa.Backend.Pagination.Lucene
{
	internal class KeywordQuery
	{
		public int MaxResults { get; set; }

		public string FieldName { get; set; }

		public string[] Keywords;
	}
}
