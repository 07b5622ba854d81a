/*
 * Runs a one-term Lucene query over an index reader and returns its top hits, giving null both for
 * a missing reader and for no matches.
 */
using Lucene.Net.Search;
using Lucene.Net.Index;

namespace VeltaZa.Backend.UI.Controllers
{
    internal static class IndexSearchHelper
    {
        public static TopDocs Search(Term term, int maxHits, ReaderHolder<DirectoryReader> holder)
        {
            return Search(term, maxHits, holder.Reader);
        }

        public static TopDocs Search(Term term, int maxHits, DirectoryReader reader)
        {
            if (reader == null)
            {
                return null;
            }

            var searcher = new IndexSearcher(reader);
            var query = new TermQuery(term);
            TopDocs hits = searcher.Search(query, maxHits);

            // Every empty result becomes null, so callers test for null, not for an empty TopDocs.
            if (hits.IsEmpty())
            {
                return null;
            }

            return hits;
        }

        /// <summary>
        /// Null, a zero total, or missing or zero-length ScoreDocs all count as empty.
        /// </summary>
        public static bool IsEmpty(this TopDocs docs)
        {
            if (docs == null)
            {
                return true;
            }
            if (docs.TotalHits == 0)
            {
                return true;
            }
            if (docs.ScoreDocs == null)
            {
                return true;
            }
            return docs.ScoreDocs.Length == 0;
        }
    }
}
