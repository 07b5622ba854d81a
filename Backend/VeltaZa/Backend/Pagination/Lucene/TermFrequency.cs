/*
 * A term and its tally accumulated over the matched documents.
 */
namespace VeltaZa.Backend.Pagination.Lucene
{
	internal class TermFrequency
	{
		public string Term;
		public int Count;
	}
}
