/*
 * Turns a list of tagged words into a Lucene token stream. Each word is first emitted unchanged as
 * a raw token, then every dictionary match that GetTagLists returns for it is emitted as a segment
 * token placed inside that word. Per-word progress lives in a Ch slot of _chars, created on the
 * word's first visit; it holds the match enumerator and both payloads. Offsets build up in
 * _startOffset as words are consumed, so the stream must be Reset before reuse, and Dispose leaves
 * it unusable.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Collections.Pooled;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Util;
using Priravio.Diagnostics;
using VeltaZa.Backend.SearchKit.Tags;

namespace Rebex.Analysis
{
    [DebuggerDisplay("Current = {_currentTag}")]
    class TagArrayWordComplexTokenStream : RebexTokenStream
    {
        /// <summary>
        /// Sentinel value: marks a disposed stream in _indexCurrent, the position before the first
        /// match in Ch.ETagIndex, and a not-found IndexOf result.
        /// </summary>
        const int IntNegativeOne = -1;

        /// <summary>
        /// Only set by the private constructor; the stream then owns the pooled list and releases
        /// it in Dispose.
        /// </summary>
        PooledList<TagArrayWord> _index;

        /// <summary>
        /// One slot per input word; a null slot means that word's raw token has not been emitted
        /// yet.
        /// </summary>
        Ch[] _chars;

        private readonly ICharTermAttribute _charTermAttribute;
        private readonly IOffsetAttribute _offsetAttribute;
        private readonly ITypeAttribute _typeAttribute;
        private readonly IPayloadAttribute _payloadAttribute;

        private int _indexCurrent;

        /// <summary>
        /// Start offset of the current word, equal to the summed lengths of all earlier words.
        /// </summary>
        private int _startOffset;

        private int _tokenPosition;

        private Ch _current;

        private int _cumulativeTokenLength;

        public TagArrayWordComplexTokenStream(IList<TagArrayWord> input, ISegmentationDictionarySetting segmentationDictionarySetting)
            : base(input, segmentationDictionarySetting)
        {
            _chars = new Ch[input.Count];
            _charTermAttribute = AddAttribute<ICharTermAttribute>();
            _offsetAttribute = AddAttribute<IOffsetAttribute>();
            _typeAttribute = AddAttribute<ITypeAttribute>();
            _payloadAttribute = AddAttribute<IPayloadAttribute>();
        }
        /// <summary>
        /// Casts to IList to reach the public constructor, then keeps the pooled list so Dispose
        /// can release it.
        /// </summary>
        private TagArrayWordComplexTokenStream(PooledList<TagArrayWord> input, ISegmentationDictionarySetting segmentationDictionarySetting)
            : this((IList<TagArrayWord>)input, segmentationDictionarySetting) => _index = input;
        public static TagArrayWordSimpleTokenStream FromPooledIndex(PooledList<TagArrayWord> index) => new((IList<TagArrayWord>)index);
        

        public sealed override bool IncrementToken()
        {
            if (_indexCurrent == IntNegativeOne)
                throw new System.InvalidOperationException("Token state invalid.");

            if (_indexCurrent >= _input.Count)
                return false;

            // Each call moves one step: a first visit emits the raw word, later visits emit its
            // matches, and an exhausted word hands over to the next.
            Ch current = _chars[_indexCurrent];

            if (current == null)
            {
                // 第一次进入该词，先返回原词
                TagArrayWord index = _input[_indexCurrent];

                string thisWord = index.Word;
                WordMatchCollection tagLists = GetTagLists(thisWord);

                // Both payloads carry the word's type and differ only in kind: Raw for the
                // original word, Segment for its matches.
                BytesRef payload = new BytesRef(PayloadSerializer.ToBytes(new TagTokenPayload(TagTokenKind.Raw, index.WordType)));
                BytesRef segmentPayload = new BytesRef(PayloadSerializer.ToBytes(new TagTokenPayload(TagTokenKind.Segment, index.WordType)));

                IEnumerator<WordMatch> matchEnumerator = null;
                if (tagLists != null)
                    matchEnumerator = tagLists.GetEnumerator();

                current = new Ch(index, matchEnumerator, payload, segmentPayload);

                _chars[_indexCurrent] = current;
                _current = current;

                _typeAttribute.Type = "raw";
                _charTermAttribute.SetEmpty().Append(thisWord);
                _payloadAttribute.Payload = payload;

                _offsetAttribute.SetOffset(_startOffset, _startOffset + thisWord.Length);
                return true;
            }

            if (current.ETag != null && TryGetCurrentChWord(current))
            {
                var word = current.ETag.Current;

                _typeAttribute.Type = "raw";
                _charTermAttribute.SetEmpty().Append(word.Word);
                _payloadAttribute.Payload = current.SegmentPayload;

                // Match offsets are relative to the word start; for a word starting at 2, a
                // 1-character match at WordOffset 1 yields offsets 3 to 4.
                int startOffset = _startOffset + word.WordOffset;
                int endOffset = startOffset + word.Word.Length;

                this.SetOffsetAndTypeAtt(startOffset, endOffset);

                return true;
            }

            // The word's matches are used up here, so its enumerator is disposed before moving on.
            current.ETag?.Dispose();

            _startOffset += current.Match.Word.Length;
            _cumulativeTokenLength = _startOffset;

            _indexCurrent++;
            // The recursive call lands on an unvisited slot and returns its raw token, or returns
            // false past the end, so the recursion stays one level deep.
            return IncrementToken();
        }

        private void SetOffsetAndTypeAtt(int startOffset, int endOffset)
        {
            _offsetAttribute.SetOffset(startOffset, endOffset);
        }
        
        /// <summary>
        /// Moves to the next match and reports whether one exists, skipping a first match whose
        /// text equals the raw word, since that text was already emitted.
        /// </summary>
        static bool TryGetCurrentChWord(Ch ch)
        {
            if (!ch.NextETag())
                return false;

            Assertion.Assert(ch.ETag != null, null, "currentEntry.Words != null");

            if (ch.ETagIndex != 0)
                return true;

            // 第一个匹配词与原词相同时跳过，原词已经返回过
            if (ch.ETag.Current.Word != ch.Match.Word)
                return true;

            return ch.NextETag();
        }

        /// <summary>
        /// Builds an EqualsFrom match for thisWord at the position where it occurs in result; for
        /// example "ab" in "xxab" gives offset 2, and when it is absent the offset falls back to 0.
        /// </summary>
        static WordMatch GetWordMatch(string thisWord, string result)
        {
            var thisIndex = result.IndexOf(thisWord, System.StringComparison.InvariantCulture);

            return thisIndex != IntNegativeOne ? WordMatch.From(thisWord, TagRelationType.EqualsFrom, thisIndex, 0f) : 
                WordMatch.From(thisWord, TagRelationType.EqualsFrom, 0, 0f);
        }

        /// <summary>
        /// Clears every Ch slot so the next pass rebuilds match enumerators and restarts offsets
        /// from 0.
        /// </summary>
        public override void Reset()
        {
            _current = null;
            System.Array.Clear(_chars, 0, _chars.Length);
            _indexCurrent = 0;
            _tokenPosition = 0;
            _startOffset = 0;
            _cumulativeTokenLength = 0;

            base.Reset();
        }

        /// <summary>
        /// Setting the sentinel makes any later IncrementToken call throw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _indexCurrent = IntNegativeOne;

            if (_index != null)
            {
                _index.Dispose();
                _index = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Iteration state for one input word: its raw entry, its match enumerator and the payloads
        /// attached to its tokens.
        /// </summary>
        class Ch
        {
            public BytesRef SegmentPayload;
            public BytesRef Payload;
            public TagArrayWord Match;
            public IEnumerator<WordMatch> ETag;

            /// <summary>
            /// 移动ETag[eTagIndex]的下一个位置
            /// </summary>
            /// <returns></returns>
            public bool NextETag()
            {
                if (ETag == null) return false;

                ETagIndex++;
                return ETag.MoveNext();
            }

            /// <summary>
            /// Counts NextETag calls; it becomes 0 on the first call, so 0 identifies the first
            /// match.
            /// </summary>
            public int ETagIndex = IntNegativeOne;

            public Ch(TagArrayWord match, IEnumerator<WordMatch> eTag, BytesRef payload, BytesRef segmentPayload)
            {
                Payload = payload;
                SegmentPayload = segmentPayload;
                Match = match;
                ETag = eTag;
            }
        }
    }
}
