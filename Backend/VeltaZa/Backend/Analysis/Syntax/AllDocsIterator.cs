/*
 * Walks every document id of one Lucene segment reader in ascending order, from 0 to MaxDoc minus
 * one, without consulting deletions; once past the end it reports Int32.MaxValue.
 */
using System;
using Lucene.Net.Index;
using Lucene.Net.Search;

namespace VeltaZa.Backend.Analysis.Syntax
{
    internal class AllDocsIterator:DocIdSetIterator
    {
        private AtomicReader reader;
        /// <summary>
        /// Starts at -1 so that the first NextDoc call returns 0.
        /// </summary>
        private int currentDoc = -1;
        private readonly int maxDoc;

        public AllDocsIterator(AtomicReader reader)
        {
            this.reader = reader;
            maxDoc = this.reader.MaxDoc;
        }

        public override int NextDoc()
        {
            currentDoc++;
            if (currentDoc >= maxDoc)
            {
                // Int32.MaxValue is Lucene's exhausted marker; DocID keeps returning it from here
                // on.
                currentDoc = Int32.MaxValue;
                return currentDoc;
            }

            return currentDoc;
        }

        public override int Advance(int target)
        {
            if (target <= currentDoc)
            {
                throw new ArgumentException("Target docID must be greater than current docID");
            }

            // Stepping back one lets NextDoc land exactly on target: target 5 sets 4, then NextDoc
            // returns 5, or Int32.MaxValue if 5 reaches maxDoc.
            currentDoc = target - 1;
            return NextDoc(); // Move to the target document
        }

        public override long GetCost()
        {
            return maxDoc;
        }

        public override int DocID => currentDoc;
    }
}
