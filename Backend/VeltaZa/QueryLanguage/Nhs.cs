/*
 * Supplies helper types for query building: a clause that carries a float vector and optional
 * child clauses, analysis-option objects with shared presets and a size-limited variant, a
 * token-kind check, small immutable holders, and a Lucene term query. The term query reuses a
 * cached per-reader TermContext only when it belongs to the searcher's current top reader context
 * and otherwise builds a fresh one, then hands it and its flag to gh_eval_ji to make the Weight.
 * FlaggedTermQuery is the same query with the flag fixed to true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using J2N;
using Lucene.Net.Search;
using Lucene.Net.Util;

namespace VeltaZa.QueryLanguage
{
    /// <summary>
    /// The display reads Vectors.Length, so it assumes a vector array has been assigned.
    /// </summary>
    [DebuggerDisplay(
        "Text = {Text}, FieldNames = {FieldNames}, Occur = {Occur}, Vectors = {Vectors.Length}")]
    internal class VectorClause : gh_eval_j5
    {
        private float[] vectors;
        private VectorClause[] children;

        /// <summary>
        /// Builds on the given clause through the base constructor and attaches the vector and
        /// children; children stays null when none are passed.
        /// </summary>
        public VectorClause(gh_eval_j5 source, float[] vectors, VectorClause[] children = null) : base(source)
        {
            Vectors = vectors;
            Children = children;
        }

        public float[] Vectors
        {
            get { return vectors; }
            set { vectors = value; }
        }

        public VectorClause[] Children
        {
            get { return children; }
            set { children = value; }
        }
    }

    /// <summary>
    /// Analysis options that also carry an integer limit; every constructor that takes no limit
    /// uses 5.
    /// </summary>
    internal class LimitedAnalyzeOptions : AnalyzeOptions
    {
        /// <summary>
        /// Built once by the static constructor with limit 5, Name level and Default space
        /// preference; it is shared, and its inherited setters stay public, so a change through one
        /// caller is seen by every other caller of GetDefault.
        /// </summary>
        private static readonly LimitedAnalyzeOptions defaultInstance;
        private readonly int limit;

        public static LimitedAnalyzeOptions GetDefault()
        {
            return defaultInstance;
        }

        public int GetLimit()
        {
            return limit;
        }

        /// <summary>
        /// The chained constructor already stores the limit, so this body only writes the same
        /// value again.
        /// </summary>
        public LimitedAnalyzeOptions(int limit) : this(limit, gh_eval_ih.Name, gh_eval_pj.Default)
        {
            this.limit = limit;
        }

        public LimitedAnalyzeOptions(int limit, gh_eval_ih analyzeLevel, gh_eval_pj spacePrefer) : base(analyzeLevel, spacePrefer)
        {
            this.limit = limit;
        }

        /// <summary>
        /// Copies level and space preference from options and fixes the limit at 5, so new
        /// LimitedAnalyzeOptions(FullTextBalanced) gives FullText, Balance, 5.
        /// </summary>
        public LimitedAnalyzeOptions(AnalyzeOptions options) : this(5, options.AnalyzeLevel, options.SpacePrefer)
        {
        }

        public LimitedAnalyzeOptions(int limit, AnalyzeOptions options) : this(limit, options.AnalyzeLevel, options.SpacePrefer)
        {
        }

        static LimitedAnalyzeOptions()
        {
            defaultInstance = new LimitedAnalyzeOptions(5);
        }
    }


    [DebuggerDisplay("AnalyzeLevel={AnalyzeLevel}, SpacePrefer={SpacePrefer}")]
    internal class AnalyzeOptions
    {
        private gh_eval_ih analyzeLevel;
        private gh_eval_pj spacePrefer;
        /// <summary>
        /// The three presets are separate shared instances; FullTextIndex and FullTextQuery hold
        /// the same values, and because the properties are settable, a change to one preset affects
        /// all its users.
        /// </summary>
        public static readonly AnalyzeOptions FullTextIndex;
        public static readonly AnalyzeOptions FullTextQuery;
        public static readonly AnalyzeOptions FullTextBalanced;

        /// <summary>
        /// With no arguments the options use Name level and Default space preference, matching
        /// LimitedAnalyzeOptions.
        /// </summary>
        public AnalyzeOptions() : this(gh_eval_ih.Name, gh_eval_pj.Default)
        {
        }

        public AnalyzeOptions(gh_eval_ih analyzeLevel, gh_eval_pj spacePrefer)
        {
            AnalyzeLevel = analyzeLevel;
            SpacePrefer = spacePrefer;
        }

        public gh_eval_ih AnalyzeLevel
        {
            get { return analyzeLevel; }
            set { analyzeLevel = value; }
        }

        public gh_eval_pj SpacePrefer
        {
            get { return spacePrefer; }
            set { spacePrefer = value; }
        }

        static AnalyzeOptions()
        {
            FullTextIndex = new AnalyzeOptions(gh_eval_ih.FullText, gh_eval_pj.Efficiency);
            FullTextQuery = new AnalyzeOptions(gh_eval_ih.FullText, gh_eval_pj.Efficiency);
            FullTextBalanced = new AnalyzeOptions(gh_eval_ih.FullText, gh_eval_pj.Balance);
        }
    }

    internal static class TokenKindExtensions
    {
        public static bool IsSoftKind(
            this gh_eval_jc kind
        )
        {
            // Only Highlight and Note count as soft kinds; every other value, including any added
            // later, returns false.
            switch (kind)
            {
                case gh_eval_jc.Highlight:
                case gh_eval_jc.Note:
                    return true;
                default:
                    return false;
            }
        }
    }

    internal sealed class IntHolder
    {
        private readonly int value;

        public IntHolder(int value)
        {
            this.value = value;
        }

        public int GetValue()
        {
            return value;
        }
    }

    /// <summary>
    /// Pairs an item with its integer position so the position stays attached after the items are
    /// reordered or filtered.
    /// </summary>
    internal class IndexedItem
    {
        private readonly int index;
        private readonly gh_eval_nz item;

        public IndexedItem(int index, gh_eval_nz item)
        {
            this.index = index;
            this.item = item;
        }

        public int GetIndex()
        {
            return index;
        }

        public gh_eval_nz GetItem()
        {
            return item;
        }
    }

    internal class FlaggedTermQuery : CustomTermQuery
    {
        public FlaggedTermQuery(Lucene.Net.Index.Term term) : base(term, true)
        {
        }
    }

    internal class CustomTermQuery : Query
    {
        protected readonly Lucene.Net.Index.Term term;
        protected readonly int docFreq;
        protected readonly Lucene.Net.Index.TermContext perReaderTermState;
        protected readonly string fieldName;
        private bool flag;

        /// <summary>
        /// The only constructor that sets fieldName; the other two leave it null, and ToString()
        /// then shows an empty name before the colon.
        /// </summary>
        public CustomTermQuery(Lucene.Net.Index.Term term, bool flag) : this(term, -1, flag)
        {
            fieldName = term.Field;
        }

        /// <summary>
        /// A docFreq of -1 means no document frequency is known; no TermContext is cached, so
        /// CreateWeight always builds one.
        /// </summary>
        public CustomTermQuery(Lucene.Net.Index.Term term, int docFreq, bool flag)
        {
            this.term = term;
            this.docFreq = docFreq;
            this.flag = flag;
            perReaderTermState = null;
        }

        public CustomTermQuery(Lucene.Net.Index.Term term, Lucene.Net.Index.TermContext states, bool flag)
        {
            if (states == null) throw new ArgumentNullException("states");
            this.term = term;
            docFreq = states.DocFreq;
            perReaderTermState = states;
            this.flag = flag;
        }

        public virtual Lucene.Net.Index.Term GetTerm()
        {
            return term;
        }

        public override Weight CreateWeight(IndexSearcher searcher)
        {
            Lucene.Net.Index.IndexReaderContext topReaderContext = searcher.TopReaderContext;
            Lucene.Net.Index.TermContext termContext;
            // A cached TermContext holds per-segment state for the reader it was built on, so it
            // is reused only when its TopReaderContext is that same context; otherwise it is
            // rebuilt for this searcher.
            if (perReaderTermState == null || perReaderTermState.TopReaderContext != topReaderContext)
                termContext = Lucene.Net.Index.TermContext.Build(topReaderContext, term);
            else
                termContext = perReaderTermState;

            return new gh_eval_ji(this, term, searcher, termContext, flag);
        }

        public override void ExtractTerms(ISet<Lucene.Net.Index.Term> terms)
        {
            terms.Add(GetTerm());
        }

        public override string ToString(string @field)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // The field prefix is left out when it matches the default field: term body:cat gives
            // "cat" for field "body" and "body:cat" for "title", with a boost suffix such as
            // "^2.0" only when the boost is not 1.
            if (!term.Field.Equals(@field, StringComparison.Ordinal))
            {
                stringBuilder.Append(term.Field);
                stringBuilder.Append(':');
            }

            stringBuilder.Append(term.Text());
            stringBuilder.Append(ToStringUtils.Boost(Boost));
            return stringBuilder.ToString();
        }

        public override string ToString()
        {
            return fieldName + ": " + term.Text() + ToStringUtils.Boost(Boost);
        }

        public override bool Equals(object o)
        {
            if (!(o is CustomTermQuery))
                return false;

            CustomTermQuery other = (CustomTermQuery) o;
            // Boosts are compared through their sortable int form, so two NaN boosts are equal and
            // 0.0 differs from -0.0. The flag and docFreq take no part, so a FlaggedTermQuery
            // equals an unflagged query on the same term and boost.
            if (NumericUtils.SingleToSortableInt32(Boost) !=
                NumericUtils.SingleToSortableInt32(other.Boost))
                return false;

            return term.Equals(other.term);
        }

        public override int GetHashCode()
        {
            // XOR of the raw boost bits and the term hash; equal queries have identical boost
            // bits, so this stays consistent with Equals.
            return BitConversion.SingleToInt32Bits(Boost) ^ term.GetHashCode();
        }
    }
}
