/*
 * Runs a wrapped Lucene query inside a single index segment, keeps the top 100 hits that a
 * subclass predicate accepts, and exposes their document ids in ascending order as a filter.
 * GetDocIdSet builds a lazy, sorted sequence from MatchingScoreDocs and wraps one enumerator of it
 * in a ScoreDocIterator.
 */
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;

internal abstract class PredicateQueryFilter : Filter
{
    readonly Query query;

    public PredicateQueryFilter(Query a)
    {
        query = a;
    }

    public override DocIdSet GetDocIdSet(AtomicReaderContext context, IBits acceptDocs)
    {
        // Nothing is searched until the iterator is first advanced; sorting is needed because a
        // DocIdSetIterator must return ids in increasing order, while search hits come ordered by
        // score.
        var docs = MatchingScoreDocs(context)
            .Select(scoreDoc => scoreDoc.Doc)
            .OrderBy(doc => doc);

        var enumerator = docs.GetEnumerator();
        var iterator = new ScoreDocIterator(enumerator);
        // Every call of the lambda returns the one iterator built here, so its position is shared.
        return DocIdSet.NewAnonymous(() => iterator);
    }

    class ScoreDocIterator : DocIdSetIterator
    {
        readonly IEnumerator<int> docs;
        int docId;

        public ScoreDocIterator(IEnumerator<int> a)
        {
            docs = a;
        }

        public override int Advance(int target)
        {
            int doc;
            while ((doc = NextDoc()) < target) continue;
            return doc;
        }

        public override int DocID => docId;

        public override int NextDoc()
        {
            if (!docs.MoveNext())
                return docId = DocIdSetIterator.NO_MORE_DOCS;
            docId = docs.Current;
            return docId;
        }

        public override long GetCost() => 0;
    }

    /// <summary>
    /// The subclass decides for each hit, given the segment context and the searcher built over
    /// that segment.
    /// </summary>
    protected abstract bool IsMatch(ScoreDoc doc1, AtomicReaderContext arc, IndexSearcher searcher);

    IEnumerable<ScoreDoc> MatchingScoreDocs(AtomicReaderContext context)
    {
        // A searcher over only this segment yields segment-local ids, which are the ids the
        // returned set must hold.
        var _indexSearcher = new IndexSearcher(context.AtomicReader.AtomicContext);
        // At most 100 hits by score are considered, so any further matches are never passed to
        // IsMatch.
        var _topDocs = _indexSearcher.Search(query, 100);

        for (var i = 0; i < _topDocs.ScoreDocs.Length; i++)
        {
            var scoreDoc = _topDocs.ScoreDocs[i];

            if (IsMatch(scoreDoc, context, _indexSearcher))
                yield return scoreDoc;
        }
    }
}
