/*
 * Holds preallocated, reusable storage for splitting text into segments: per-instance entry slots
 * with their own character buffers, a token array and two shared character buffers. Reset selects
 * which stored length and which token length field apply for a mode, then clears only the entries
 * filled since the last reset. Append calls fill entries in order, and Join-based properties read
 * them back. Release drops every array, after which the instance must not be used again.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend
{
    internal ref partial struct PinyinSegmentBuffer
    {
        private const int Capacity = 1024;
        private int _count;
        private Entry[] _entries;
        private char[] _primaryBuffer;
        private char[] _secondaryBuffer;
        private ReadOnlySpan<char> _text;
        private gh_eval_ax[] _tokens;
        private readonly gh_eval_aet _converter;
        private int _offset;
        private int _activeLength;
        private int _primaryLength;
        private int _secondaryLength;
        private int _cursor;
        private int _tokenIndex;
        private const bool TraceEnabled = false;
        private int _tokenCount;
        private int _charIndex;
        private int _segmentIndex;
        private gh_eval_a3 _mode;
        private bool _lowerCase;
        /// <summary>
        /// Each instance allocates 1024 tokens and 1024 entries of 100 chars each, which is 102,400
        /// entry chars, plus two 1024-char buffers.
        /// </summary>
        public PinyinSegmentBuffer()
        {
            _count = 0;
            _converter = new gh_eval_aet('中');
            _offset = 0;
            _activeLength = 0;
            _primaryLength = 0;
            _secondaryLength = 0;
            _cursor = 0;
            _tokenIndex = 0;
            _tokenCount = 0;
            _charIndex = 0;
            _segmentIndex = 0;
            _mode = gh_eval_a3.eval_c;
            _lowerCase = true;
            _text = default(ReadOnlySpan<char>);
            _primaryBuffer = new char[Capacity];
            _secondaryBuffer = new char[Capacity];
            _entries = new Entry[Capacity];
            _tokens = new gh_eval_ax[Capacity];
            for (int i = 0; i < _tokens.Length; i++)
            {
                _tokens[i] = new gh_eval_ax();
                _entries[i] = new Entry(100);
            }
        }
        public void Reset(gh_eval_a3 mode)
        {
            // Mode eval_b takes the primary length; every other mode falls back to the secondary
            // length.
            _activeLength = ((mode == gh_eval_a3.eval_b) ? _primaryLength : _secondaryLength);
            _mode = mode;
            _tokenIndex = 0;
            ResetEntries();
            _charIndex = 0;
            _segmentIndex = 0;
            _tokenCount = 0;
        }
        /// <summary>
        /// Mode eval_b reads eval_f; any other mode reads eval_d, matching the length choice made
        /// in Reset.
        /// </summary>
        private int GetTokenLength(gh_eval_ax token)
        {
            if (_mode == gh_eval_a3.eval_b)
            {
                return token.eval_f;
            }
            return token.eval_d;
        }

        private void ResetEntries()
        {
            // Only slots below _count were written, so untouched slots are skipped. Each reset
            // slot keeps its char array for reuse.
            for (int i = 0; i < _count; i++)
            {
                _entries[i].Reset();
            }
            _count = 0;
        }
        public bool LowerCase
        {
            readonly get => _lowerCase;
            set => _lowerCase = value;
        }
        private void AppendChar(char value)
        {
            // No bounds check is made on _count, so appending past 1024 entries throws
            // IndexOutOfRangeException. Lowercasing uses the invariant culture, and it is on by
            // default because the constructor sets it true.
            _entries[_count].Append(LowerCase ? char.ToLowerInvariant(value) : value);
            _count++;
        }
        private void AppendToken(gh_eval_ax token, int index)
        {
            _entries[_count].Assign(_mode, index, token);
            _count++;
        }
        public Span<char> JoinWithSpaces()
        {
            var separator = ' ';
            return Join(separator);
        }
        public Span<char> Text
        {
            get
            {
                char separator = '\0';
                return Join(separator);
            }
        }

        public char[] PrimaryBuffer
        {
            get
            {
                return _primaryBuffer;
            }
        }

        public char[] SecondaryBuffer
        {
            get
            {
                return _secondaryBuffer;
            }
        }
        
        public gh_eval_ax[] Tokens
        {
            get
            {
                return _tokens;
            }
        }

        public int LastIndex
        {
            get
            {
                // With no tokens counted this is -1.
                return _tokenCount - 1;
            }
        }

        public void Release()
        {
            // Any member that touches these arrays after this throws NullReferenceException.
            _tokens = null;
            _entries = null;
            _primaryBuffer = null;
            _secondaryBuffer = null;
        }
        [DebuggerDisplay("PinyinBuffer={PinyinBufferChr}, Text = {Text}, Count = {Count}")]
        class Entry
        {
            public char[] Buffer;
            public gh_eval_ax Token;
            public char? PinyinBufferChr;
            public int Count;
            [field: NonSerialized]
            internal string? Cache;
            /// <summary>
            /// Builds a fresh string on each read, copying the first Count characters.
            /// </summary>
            public string Text => new string(Buffer, 0, Count);
            public Entry(int size)
            {
                Buffer = new char[size];
            }
            public void Reset()
            {
                // The buffer is kept, and a zero Count makes older characters unreachable through
                // Text.
                Token = null;
                PinyinBufferChr = null;
                Count = 0;
            }
            public void Append(char value)
            {
                try
                {
                    // The buffer is fixed at the constructor size, 100 for slots made by the outer
                    // constructor, so a longer append throws IndexOutOfRangeException.
                    Buffer[Count++] = (value);
                }
                catch (System.Exception)
                {
                    throw;
                }

            }
        }
    }
}
