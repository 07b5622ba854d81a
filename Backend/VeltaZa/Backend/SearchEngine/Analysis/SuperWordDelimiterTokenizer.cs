/*
 * Lucene.Net analysis pieces that cut one token into smaller spans. SingleTokenTokenizer emits a
 * string it is handed as exactly one token with explicit offsets. WordDelimiterSplitter runs that
 * token through Lucene's WordDelimiterFilter and reports only the sub-tokens whose offsets differ
 * from the whole token. Callers drive it in order: SetText, then HasNext and Use pairs, until
 * HasNext returns null. SplitterCursor walks the results of one gh_eval_l2 splitter and keeps
 * separate read and consumed counters. The segmenting filters and LowerCaseAnalyzer wrap other
 * tokenizers and segmenters into Lucene token streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Core;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.SearchEngine.Analysis
{
    internal class AnalysisConstants
    {
        public const bool Enabled = true;
    }

    internal sealed class EmptyReader
    {
        /// <summary>
        /// Instance is built once, at type initialization, from a wrapper around an empty
        /// StringReader.
        /// </summary>
        private static readonly gh_eval_l1 Source = new gh_eval_l1(new StringReader(""));
        public static readonly TextReader Instance = Source.eval_b();
    }
    
    /// <summary>
    /// Ignores its reader and emits the text from SetText as one token; SetText("foo-bar", 10)
    /// yields "foo-bar" with offsets 10 to 17.
    /// </summary>
    internal sealed class SingleTokenTokenizer : Tokenizer
    {
        internal readonly ICharTermAttribute TermAttribute;
        internal readonly IOffsetAttribute OffsetAttribute;

        private string _text;
        internal bool Done;
        private int _startOffset;

        internal SingleTokenTokenizer(TextReader reader) : base(reader)
        {
            TermAttribute = AddAttribute<ICharTermAttribute>();
            OffsetAttribute = AddAttribute<IOffsetAttribute>();
        }

        internal SingleTokenTokenizer(AttributeSource.AttributeFactory factory, TextReader reader) : base(factory, reader)
        {
            TermAttribute = AddAttribute<ICharTermAttribute>();
            OffsetAttribute = AddAttribute<IOffsetAttribute>();
        }

        /// <summary>
        /// Leaves _text and Done as they are, so once its token is emitted the stream stays
        /// finished until SetText is called again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }

        public void SetText(string text, int startOffset)
        {
            _text = text;
            _startOffset = startOffset;
            Done = false;
        }

        public override bool IncrementToken()
        {
            // Before the first SetText there is no text, so the stream yields nothing.
            if (_text == null || Done) { return false; }

            // Attributes are cleared first because Append adds to whatever the term buffer already
            // holds.
            ClearAttributes();
            TermAttribute.Append(_text);
            Done = true;
            OffsetAttribute.SetOffset(_startOffset, _startOffset + _text.Length);
            return true;
        }
    }

    internal class DictionaryTokenSplitter : gh_eval_l2
    {
        private readonly gh_eval_adr _dictionary;

        public DictionaryTokenSplitter(gh_eval_adr dictionary)
        {
            _dictionary = dictionary;
        }

        /// <summary>
        /// Every word from the dictionary gets the same startOffset that was passed in, not an
        /// offset of its own.
        /// </summary>
        public IEnumerable<gh_eval_h8> Split(string text, in SplitOptions options, int startOffset = 0)
        {
            // IsPrimary is copied into a local because a lambda cannot capture an in parameter.
            bool isPrimary = options.IsPrimary;
            return _dictionary.eval_b(text).Select(word => new gh_eval_h8(word, isPrimary, startOffset));
        }

        IEnumerable<gh_eval_h8> gh_eval_l2.eval_b(string text, in SplitOptions options, int startOffset)
            => Split(text, options, startOffset);
    }

    internal sealed class PrimarySegmentFilter : SegmentingTokenFilter<gh_eval_a1>
    {
        public PrimarySegmentFilter(TokenStream input, bool option = false) : base(input, option) { }

        /// <summary>
        /// Segments the current token starting at its start offset, using the segmenter's eval_b.
        /// </summary>
        protected override IEnumerator<gh_eval_a1> CreateSegments(string text) => Segmenter.eval_b(text, OffsetAttribute.StartOffset).GetEnumerator();
    }

    /// <summary>
    /// Base for filters that break each incoming token into segments, using attribute instances
    /// shared with the input stream.
    /// </summary>
    internal abstract class SegmentingTokenFilter<TSegment> : TokenFilter where TSegment : gh_eval_a0
    {
        protected readonly bool Option;

        protected readonly ICharTermAttribute TermAttribute;
        protected readonly IOffsetAttribute OffsetAttribute;
        protected readonly ITypeAttribute TypeAttribute;

        protected IEnumerator<TSegment> Segments;
        protected readonly gh_eval_aw Segmenter;

        private string _text;

        public SegmentingTokenFilter(TokenStream input, bool option = false) : base(input)
        {
            Option = option;
            Segmenter = new gh_eval_aw();
            OffsetAttribute = input.AddAttribute<IOffsetAttribute>();
            TypeAttribute = input.AddAttribute<ITypeAttribute>();
            TermAttribute = input.AddAttribute<ICharTermAttribute>();
        }

        protected abstract IEnumerator<TSegment> CreateSegments(string text);

        public override void Reset()
        {
            // Dropping the enumerator stops a reused stream from resuming segments left over from
            // the previous input.
            Segments = null;
            base.Reset();
        }
    }

    internal sealed class SecondarySegmentFilter : SegmentingTokenFilter<gh_eval_a2>
    {
        public SecondarySegmentFilter(TokenStream input, bool option = false) : base(input, option) { }

        /// <summary>
        /// Same as the primary filter but uses the segmenter's eval_a.
        /// </summary>
        protected override IEnumerator<gh_eval_a2> CreateSegments(string text) => Segmenter.eval_a(text, OffsetAttribute.StartOffset).GetEnumerator();
    }

    internal sealed class LowerCaseAnalyzer : Analyzer
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)] 
        protected override TokenStreamComponents CreateComponents(string filedName, TextReader reader)
        {
            // The gh_eval_kp source is handed to TokenStreamComponents as the tokenizer, so a new
            // reader goes to it, while the lower-case filter is the outer stream.
            gh_eval_kp source = new gh_eval_kp(reader);
            TokenStream result = new LowerCaseFilter(LuceneVersion.LUCENE_48, source);
            result.AddAttribute<ICharTermAttribute>();
            result.AddAttribute<IOffsetAttribute>();
            return new TokenStreamComponents(source, result);
        }
    }

    /// <summary>
    /// Position counts items read and Consumed counts items taken; Begin sets both to -1, so the
    /// first MoveNext makes Position 0.
    /// </summary>
    internal class SplitterCursor : IDisposable
    {
        public gh_eval_l2 Splitter;
        public int Position;
        public int Consumed;
        public gh_eval_h8 Current;
        public Type SplitterType;
        private IEnumerator<gh_eval_h8> _enumerator;
        public bool Finished;

        public SplitterCursor(gh_eval_l2 splitter)
        {
            Splitter = splitter;
            SplitterType = splitter.GetType();
        }

        public void Begin(IEnumerator<gh_eval_h8> enumerator)
        {
            // Any earlier enumerator is disposed before the new one replaces it.
            if (_enumerator != null) _enumerator.Dispose();
            Finished = false;
            _enumerator = enumerator;
            Position = -1;
            Consumed = -1;
        }

        public int Consume()
        {
            // Post-increment returns the old value, so right after Begin the first call returns -1
            // and leaves Consumed at 0.
            return Consumed++;
        }

        public bool MoveNext()
        {
            // Finished latches, so an exhausted enumerator is not advanced again.
            if (Finished) return false;

            if (!_enumerator.MoveNext())
            {
                Finished = true;
                return false;
            }

            Position++;
            Current = _enumerator.Current;
            return true;
        }

        public void Dispose()
        {
            if (_enumerator != null) _enumerator.Dispose();
            _enumerator = null;
        }
    }

    internal struct SplitOptions
    {
        public bool IsNested;
        public bool IsPrimary;
        public bool IncludeParts;
        public bool IncludeWhole;
        public string Name;
        /// <summary>
        /// Parts and whole are both included unless the caller turns them off.
        /// </summary>
        public SplitOptions(bool isPrimary, string name, bool isNested = false, bool includeParts = true, bool includeWhole = true)
        {
            IsNested = isNested;
            IsPrimary = isPrimary;
            Name = name;
            IncludeParts = includeParts;
            IncludeWhole = includeWhole;
        }
    }

    /// <summary>
    /// Reuses one tokenizer and filter pair for every text; Term and Offset are the tokenizer's
    /// attributes, which the filter shares, so they show the filter's current output.
    /// </summary>
    internal class WordDelimiterSplitter
    {
        private SingleTokenTokenizer _tokenizer;
        private WordDelimiterFilter _filter;
        
        private gh_eval_h8 _text;
        public ICharTermAttribute Term;
        public IOffsetAttribute Offset;

        private bool _hasMore;
        private bool _hasNotUsed;

        public WordDelimiterSplitter(WordDelimiterFlags flags, CharArraySet protectedWords = null)
        {
            // The reader is left empty because text arrives through SetText.
            _tokenizer = new SingleTokenTokenizer(new StringReader(""));
            _filter = new WordDelimiterFilter(LuceneVersion.LUCENE_48, _tokenizer, flags, protectedWords);
            Offset = _tokenizer.OffsetAttribute; 
            Term = _tokenizer.TermAttribute;
        }

        public void SetText(gh_eval_h8 text)
        {
            _text = text;
            // The filter is reset first so its state from the previous text is dropped; the
            // tokenizer's SetText then clears Done so the new text is emitted.
            _filter.Reset(); 
            _tokenizer.SetText(text.c, text.eval_a);
            _hasNotUsed = false;
            _hasMore = true;
        }

        public void Stop()
        {
            _hasNotUsed = false; 
            _hasMore = false;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public IOffsetAttribute HasNext()
        {
            if (!_hasMore) return null;
            if (_hasNotUsed) return Offset;

            Assertion.Assert(_text.c != null);

            while (_filter.IncrementToken())
            {
                IOffsetAttribute offset = Offset;
                // A token covering the whole span is skipped. With "foo-bar" at 10, a 10–17 token
                // is ignored and a 10–13 part is reported.
                if (offset.StartOffset != _text.eval_a || offset.EndOffset != _text.eval_b)
                {
                    _hasNotUsed = true;
                    return offset;
                }
            }

            // Once the filter is exhausted, later calls return null without touching it until
            // SetText.
            _hasMore = false;
            return null;
        }

        public void Use() 
        {
            // Use is valid only after HasNext returned an offset that has not been used.
            Assertion.Assert(_hasNotUsed);
            _hasNotUsed = false;
        }

        /// <summary>
        /// Disposes the tokenizer and the filter, so the splitter must not be used afterwards.
        /// </summary>
        public void Release() 
        { 
            _tokenizer?.Dispose();
            _filter?.Dispose();
        }
    }
}
