/*
 * Builds the Lucene weight for a gh_eval_fo query. The constructor gathers the term context and
 * similarity statistics once for the whole searcher. Each segment then gets a gh_eval_fp scorer
 * over its binary doc values. Normalization is handed straight to the similarity weight, and
 * segments lacking the doc-values field yield no scorer.
 */
using System;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Search.Similarities;
using Lucene.Net.Util;

namespace VeltaZa.Backend.Analysis.Syntax
{
    internal class BinaryDocValuesWeight : Weight
    {
        private readonly gh_eval_fo query;
        private readonly IndexSearcher searcher;
        private readonly float size;
        private readonly float scoreFactor;
        internal readonly Similarity similarity;
        internal readonly Similarity.SimWeight simWeight;
        internal readonly TermContext termContext;
        private readonly string fieldName;
        private readonly Term term;

        /// <summary>
        /// Two field sources meet here: collection statistics use the field argument, while doc
        /// values are read from query.eval_a. Likewise, term statistics use statisticsTerm, but the
        /// term context is built from query.e.
        /// </summary>
        public BinaryDocValuesWeight(gh_eval_fo query, string field, Term statisticsTerm, IndexSearcher searcher, int size, float scoreFactor)
        {
            fieldName = query.eval_a;
            term = query.e;
            this.query = query;
            this.searcher = searcher;
            this.size = size;
            this.scoreFactor = scoreFactor;

            similarity = searcher.Similarity;
            var topContext = searcher.TopReaderContext;
            // Build visits every leaf of the top-level reader and records per-segment term states,
            // which the TermStatistics call below reuses.
            var states = TermContext.Build(topContext, term);
            termContext = states;

            simWeight = similarity.ComputeWeight(query.Boost, searcher.CollectionStatistics(field), new[] { searcher.TermStatistics(statisticsTerm, states) });
        }

        public override Explanation Explain(AtomicReaderContext context, int doc)
        {
            throw new NotSupportedException("Explain is not supported.");
        }

        public override float GetValueForNormalization()
        {
            return simWeight.GetValueForNormalization();
        }

        public override void Normalize(float norm, float topLevelBoost)
        {
            simWeight.Normalize(norm, topLevelBoost);
        }

        public override Scorer GetScorer(AtomicReaderContext context, IBits acceptDocs)
        {
            var values = context.AtomicReader.GetBinaryDocValues(query.eval_a);
            // A null scorer tells the searcher that this segment contributes no matches.
            if (values == null)
            {
                return null;
            }

            gh_eval_fp scorer = new gh_eval_fp(this, values, query, context, scoreFactor);

            return scorer;
        }

        public override Query Query => query;
    }
}
