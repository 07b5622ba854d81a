/*
 * Runs several segmenters over the same text and merges their token streams into one Lucene stream
 * ordered by start offset. Reset calls Init, which picks how the input is read, reads the first
 * segment and hands it to every segmenter through Write. Each IncrementToken call may emit the
 * whole short text once as a "raw" token, then takes tokens through ToNext and DoNext. Those in
 * turn pull from Char2Token, which picks the token with the earliest start (then the earliest end)
 * among the segmenters and reads further segments when all segmenters run dry. An optional word
 * delimiter splits each multi-character token into parts, which DoNext interleaves by offset,
 * while Accept records the last token and keeps start offsets from going backwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.Startup.API.SearchEngine.Analysis;

/// <summary>
/// (<c>2.2.0</c>)A tokenizer for trying multiple <see cref="VeltaZaMultiTokenizerImplementationBase"/>.
/// </summary>
[DebuggerDisplay(
    "CurrentLine = {_currentLine}, Current = {_current}, LastStartOffset = {_lastStartOffset}, LastEndOffset = {_lastEndOffset}, All = {_allText}")]
internal sealed class MultiVeltaZaTokenizer : Tokenizer
{
    #region Public const

    #region WordDelimiterFlags

    /// <summary>
    /// (<c>2.2.0</c>)Default <see cref="WordDelimiterFlags"/> for <see cref="SetTokenConfig"/>.
    /// </summary>
    public const WordDelimiterFlags All_Flags =
        WordDelimiterFlags.GENERATE_WORD_PARTS | WordDelimiterFlags.GENERATE_NUMBER_PARTS |
        WordDelimiterFlags.CATENATE_WORDS | WordDelimiterFlags.CATENATE_NUMBERS | WordDelimiterFlags.CATENATE_ALL |
        WordDelimiterFlags.SPLIT_ON_CASE_CHANGE;

    #endregion WordDelimiterFlags

    #endregion Public const

    #region From Lucene

    /// <summary>
    /// Stored by the constructor and not read again in this class.
    /// </summary>
    private readonly LuceneVersion _luceneVersion;
    /// <summary>
    /// Source that ReadText pulls segments from; Init may replace a long string input with a
    /// VeltaZaVeltaZaReader over the same text.
    /// </summary>
    private TextReader _textReader;
    /// <summary>
    /// Count of segmenters given to the constructor; bounds every loop over the two mapping arrays.
    /// </summary>
    private readonly int _segmenterNum;
    /// <summary>
    /// One mapping per segmenter, in constructor order, each holding an enumerator over the current
    /// segment's tokens; on a tie of start and end, the lowest index supplies the returned token.
    /// </summary>
    internal readonly VeltaZaMultiSegmentationMapping[] _segmenterArrayForWrite;
    /// <summary>
    /// Scratch buffer refilled on each Char2Token pass with the segmenters whose current token has
    /// the same range as the chosen one; only the first sameRangeNum entries are valid.
    /// </summary>
    internal readonly VeltaZaMultiSegmentationMapping[] _segmenterArrayForRead;
    /// <summary>
    /// Options read throughout (PreserveOriginal, LowerCase, KeepOriginalCase, FieldName) and
    /// passed to every Tokenize call.
    /// </summary>
    private VeltaZaZhCo _veltaZaZhCo;
    /// <summary>
    /// Delimiter still producing parts of the last accepted multi-character token; null when none
    /// is active.
    /// </summary>
    private VeltaZaWordDelimiter? _currentDelimiter;
    /// <summary>
    /// Set only by SetTokenConfig; while it is null, no delimiter parts are produced.
    /// </summary>
    private VeltaZaWordDelimiter? _wordDelimiter;
    /// <summary>
    /// Whole input text, kept only when the input was a StringReader; it feeds the raw token and
    /// error messages.
    /// </summary>
    internal string _allText;
    private ForAppendixEnum _forAppendixEnum;
    private string _current;
    /// <summary>
    /// Running count of characters consumed from the reader, including skipped ones; it is the
    /// offset base for the next segment.
    /// </summary>
    private int _currentLine;
    /// <summary>
    /// Accept keeps this from decreasing, while _lastEndOffset keeps the largest end offset seen.
    /// </summary>
    private int _lastStartOffset;
    private int _lastEndOffset;
    private readonly ICharTermAttribute _charTermAttr;
    private readonly IOffsetAttribute _offsetAttr;
    private readonly ITypeAttribute _typeAttr;

    /// <summary>
    /// The token accepted last.
    /// </summary>
    internal VeltaZaToken? _lastToken;

    /// <summary>
    /// Segmenter token held back while delimiter parts that start at or before it are emitted
    /// first.
    /// </summary>
    private VeltaZaToken? _pending;

    private const bool UseLowerCase = true;

    private int _minStartOffset;
    /// <summary>
    /// Token whose lowercase form is emitted on the next IncrementToken call, after its
    /// original-case form.
    /// </summary>
    private VeltaZaToken? _bufferedToken;
    /// <summary>
    /// Counts the raw token and every Accept since Init; zero means nothing has been emitted yet,
    /// which is what allows the raw token.
    /// </summary>
    private int _tokenCount;
    /// <summary>
    /// Set by Init when there is no text or the first segment is too long; DoNext then returns null
    /// at once.
    /// </summary>
    private bool _isInputEmpty;
    /// <summary>
    /// String input at least this long is read in segments through VeltaZaVeltaZaReader, and a
    /// first segment longer than this makes Init treat the input as empty.
    /// </summary>
    private const int MaxTextLength = 5000;
    /// <summary>
    /// Write truncates each segment to this many characters before tokenizing.
    /// </summary>
    private const int MaxTokenizeLength = 5000;
    /// <summary>
    /// Makes Dispose run once; Reset clears it.
    /// </summary>
    private bool _isDisposed;
    private readonly IFlagsAttribute _flagsAttr;

    #endregion From Lucene

    #region Constructors

    /// <exception cref="ArgumentException">Value cannot be an empty collection.</exception>
    /// <exception cref="ArgumentNullException"></exception>
    public MultiVeltaZaTokenizer(TextReader input, VeltaZaMultiTokenizerImplementationBase[] segmenterList, VeltaZaZhCo veltaZaZhCo)
        : this(LuceneVersion.LUCENE_48, input, segmenterList, veltaZaZhCo)
    { }

    /// <summary>
    /// A null or empty segmenter array throws ArgumentException, a null input throws
    /// ArgumentNullException, and veltaZaZhCo is stored without a check.
    /// </summary>
    public MultiVeltaZaTokenizer(LuceneVersion matchVersion, TextReader input,
        VeltaZaMultiTokenizerImplementationBase[] segmenterList, VeltaZaZhCo veltaZaZhCo)
        : base(Lucene.Net.Util.AttributeSource.AttributeFactory.DEFAULT_ATTRIBUTE_FACTORY, input)
    {
        if (segmenterList == null || segmenterList.Length == 0)
        {
            throw new ArgumentException("Value cannot be an empty collection.", nameof(segmenterList));
        }

        _veltaZaZhCo = veltaZaZhCo;
        _luceneVersion = matchVersion;
        this._textReader = input ?? throw new ArgumentNullException(nameof(input));

        // These registered instances are what consumers read after each IncrementToken.
        _charTermAttr = AddAttribute<ICharTermAttribute>();
        _offsetAttr = AddAttribute<IOffsetAttribute>();
        _typeAttr = AddAttribute<ITypeAttribute>();
        _flagsAttr = AddAttribute<IFlagsAttribute>();

        _segmenterArrayForWrite = segmenterList.Select(i => new VeltaZaMultiSegmentationMapping(i)).ToArray();
        _segmenterNum = segmenterList.Length;
        // Sized like the write array, because at most _segmenterNum - 1 other segmenters can share
        // the chosen range.
        _segmenterArrayForRead = new VeltaZaMultiSegmentationMapping[_segmenterNum];
    }

    #endregion Constructors

    #region Token config

    /// <summary>
    /// (<c>2.2.0</c>)Set the <see cref="WordDelimiterFlags"/> config. Use it after
    /// the constructor.
    /// <para/>
    /// Such as <see cref="All_Flags"/>.
    /// </summary>
    /// <param name="initialFlags"></param>
    /// <param name="protWords"></param>
    public void SetTokenConfig(WordDelimiterFlags initialFlags, CharArraySet protWords = null!)
    {
        // Replaces any earlier delimiter; DoNext splits with whichever delimiter is set at the
        // time a token is accepted.
        _wordDelimiter = new VeltaZaWordDelimiter(initialFlags, protWords);
    }

    /// <summary>
    /// Tokens starting before this offset are skipped.
    /// </summary>
    public int MinStartOffset
    {
        // Char2Token drops every token whose start offset is below this value.
        get => _minStartOffset;
        set => _minStartOffset = value;
    }

    #endregion Token config

    #region Read

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public sealed override bool IncrementToken()
    {
        // Fires at most once per stream, because _tokenCount becomes 1; it needs PreserveOriginal,
        // string input and fewer than 512 characters, and it covers offsets 0 to the text length
        // with type "raw" and flags 10.
        if (_veltaZaZhCo.PreserveOriginal && _allText != null && IsShortText(_allText) && _tokenCount == 0)
        {
            base.ClearAttributes();
            _charTermAttr.Append(_allText);
            _offsetAttr.SetOffset(0, _allText.Length);
            _tokenCount++;
            _typeAttr.Type = "raw";
            _flagsAttr.Flags = 10;
            return true;
        }

        // Attributes are not cleared here, so the lowercase copy keeps the offsets and "word" type
        // set for its original-case form on the previous call.
        var preToken = _bufferedToken;
        if (preToken != null)
        {
            _charTermAttr.SetEmpty();
            _charTermAttr.Append(ReadOnCharArray(preToken.Text));
            _bufferedToken = null;
            return true;
        }

        var token = ToNext();
        if (token == null)
        {
            try
            {
                // End is called as soon as the tokens run out, before false is returned.
                this.End();
            }
            catch (Exception e)
            {
                throw this.WrapException(e);
            }

            return false;
        }

        base.ClearAttributes();
        // For "Foo": with LowerCase off it emits "Foo"; with LowerCase and KeepOriginalCase it
        // emits "Foo" now and "foo" next; with LowerCase only it emits "foo".
        if (!_veltaZaZhCo.LowerCase)
        {
            _charTermAttr.Append(token.Text);
        }
        else if (_veltaZaZhCo.KeepOriginalCase && VeltaZaStringHelper.HasUpperCase(token.Text))
        {
            // The original case is returned now, the lower case on the next call.
            _charTermAttr.Append(token.Text);
            _bufferedToken = token;
        }
        else
        {
            _charTermAttr.Append(ReadOnCharArray(token.Text));
        }

        _offsetAttr.SetOffset(token.StartOffset, token.EndOffset);
        _typeAttr.Type = "word";
        return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private bool IsShortText(string text)
    {
        // Texts under 512 characters count as short enough for the raw token.
        return text.Length < 512;
    }

    public VeltaZaToken? ToNext()
    {
        try
        {
            // Public entry to the merge; any failure is rethrown as VeltaZaTokenizerException with
            // context.
            return DoNext();
        }
        catch (Exception e)
        {
            throw this.WrapException(e);
        }
    }

    private VeltaZaTokenizerException WrapException(Exception e)
    {
        // The message carries at most 1000 characters of _allText plus the last accepted and
        // pending token texts.
        return new VeltaZaTokenizerException(
            $"Tokenizer ToNext error, allText: {_allText?.Substring(0, Math.Min(1000, _allText.Length))} _current: {_lastToken?.Text} Pending: '{_pending?.Text}' {e.Message}",
            e);
    }

    private VeltaZaToken? DoNext()
    {
        if (_isInputEmpty)
        {
            return null;
        }

        // A token was held back earlier, so the delimiter parts are drained first: a part with the
        // pending token's exact range emits the pending token instead, and a part starting after
        // it ends the loop.
        var pending = _pending;
        if (pending != null)
        {
            while (_currentDelimiter != null)
            {
                var offset = _currentDelimiter.NextOffset();
                if (offset == null)
                {
                    break;
                }

                if (offset.StartOffset == pending.StartOffset && offset.EndOffset == pending.EndOffset)
                {
                    _currentDelimiter.ClearAttributes();
                    Accept(pending);
                    _pending = null;
                    return pending;
                }

                if (offset.StartOffset > pending.StartOffset)
                {
                    break;
                }

                var term = _currentDelimiter.Term;
                Assertion.Assert(term != null);
                var part = new VeltaZaToken(term.ToString(), offset.StartOffset, offset.EndOffset,
                    VeltaZaToken2Type.Delimiter);
                _currentDelimiter.ClearAttributes();
                // A part with the same range as the last accepted token is not emitted again, and
                // the loop pulls the next part.
                if (!VeltaZaTokenHelper.HasValue(_lastToken) || part.StartOffset != _lastToken.StartOffset ||
                    part.EndOffset != _lastToken.EndOffset)
                {
                    Accept(part);
                    return part;
                }
            }

            // Reached when the delimiter is exhausted, absent, or past the pending token's start.
            Accept(pending);
            _pending = null;
            return pending;
        }

        VeltaZaToken token;
        while (true)
        {
            token = Char2Token();
            // The segmenters are exhausted, so any remaining delimiter parts come out one per call
            // before the stream ends.
            if (VeltaZaTokenHelper.IsEmpty(token))
            {
                if (_currentDelimiter == null)
                {
                    return null;
                }

                var currentDelimiterOffset = _currentDelimiter.NextOffset();
                if (currentDelimiterOffset == null)
                {
                    return null;
                }

                Assertion.Assert(currentDelimiterOffset != null);
                var term = _currentDelimiter.Term;
                Assertion.Assert(term != null);
                var part = new VeltaZaToken(term.ToString(), currentDelimiterOffset.StartOffset,
                    currentDelimiterOffset.EndOffset, VeltaZaToken2Type.Delimiter);
                _currentDelimiter.ClearAttributes();
                Accept(part);
                return part;
            }

            // Drops a segmenter token whose range matches the last accepted token, for example one
            // already emitted as a delimiter part.
            if (VeltaZaTokenHelper.HasValue(_lastToken) && token.StartOffset == _lastToken.StartOffset &&
                token.EndOffset == _lastToken.EndOffset)
            {
                continue;
            }

            // Skip a token equal to the one emitted last, unless only the raw text was emitted.
            if (token.StartOffset == _offsetAttr.StartOffset && token.EndOffset == _offsetAttr.EndOffset &&
                !(_veltaZaZhCo.PreserveOriginal && _tokenCount == 1 && _allText != null && IsShortText(_allText)))
            {
                // Example: for the text "abc", the raw token sets offsets 0–3, and a segmenter
                // token "abc" at 0–3 must still be emitted once.
                continue;
            }

            break;
        }

        // Compares the next part of the previous token's delimiter with the newly chosen segmenter
        // token.
        if (_currentDelimiter != null)
        {
            var offset = _currentDelimiter.NextOffset();
            if (offset != null)
            {
                // The part equals the token, so only the token is emitted, and Finish ends that
                // delimiter's remaining parts.
                if (offset.StartOffset == token.StartOffset && offset.EndOffset == token.EndOffset)
                {
                    _currentDelimiter.ClearAttributes();
                    Accept(token);
                    _currentDelimiter.Finish();
                    return token;
                }

                // The part comes first by offset, so it is emitted now and the token waits in
                // _pending for the next call.
                if (offset.StartOffset <= token.StartOffset)
                {
                    var term = _currentDelimiter.Term;
                    Assertion.Assert(term != null);
                    var part = new VeltaZaToken(term.ToString(), offset.StartOffset, offset.EndOffset,
                        VeltaZaToken2Type.Delimiter);
                    _currentDelimiter.ClearAttributes();
                    _pending = token;
                    Accept(part);
                    return part;
                }

                // The part starts after the new token, so the previous token's delimiter is
                // finished.
                _currentDelimiter.Finish();
            }
        }

        if (_wordDelimiter != null)
        {
            // A one-character token has nothing to split, so no delimiter stays active for it.
            if (token.Text.Length == 1)
            {
                _currentDelimiter = null;
            }
            else
            {
                _wordDelimiter.SetToken(token);
                _currentDelimiter = _wordDelimiter;
            }
        }

        Accept(token);
        return token;
    }

    /// <summary>
    /// (<c>2.2.0</c>)To lower into a new char array,
    /// like <see cref="ReadOnCharArray(string)"/>.
    /// </summary>
    /// <param name="chars"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private char[] ReadOnCharArray(ICharTermAttribute chars)
    {
        // Buffer may be longer than Length, so only the first Length characters are lowercased
        // into the new array.
        char[] source = chars.Buffer, result = new char[chars.Length];
        var i = 0;
        while (i < result.Length)
        {
            result[i] = char.ToLowerInvariant(source[i]);
            ++i;
        }

        return result;
    }

    /// <summary>
    /// (<c>2.2.0</c>)To lower into a new char array,
    /// like <see cref="ReadOnCharArray(ICharTermAttribute)"/>.
    /// </summary>
    /// <param name="chars"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static char[] ReadOnCharArray(string chars)
    {
        char[] result = new char[chars.Length];

        var i = 0;
        while (i < result.Length)
        {
            // Culture-independent lowercasing per character; the string is left unchanged.
            result[i] = char.ToLowerInvariant(chars[i]);
            ++i;
        }

        return result;
    }

    /// <summary>
    /// (<c>2.2.0</c>)Picks the token with the smallest range from all segmenters,
    /// reading the next part of the input when all of them are at the end.
    /// </summary>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private VeltaZaToken? Char2Token()
    {
        while (true)
        {
            // The first segmenter not at its end becomes the starting candidate.
            var i = 0;
            VeltaZaMultiSegmentationMapping? minRangeInSegment = null;
            while (i < _segmenterNum)
            {
                if (!_segmenterArrayForWrite[i].IsEnd)
                {
                    minRangeInSegment = _segmenterArrayForWrite[i];
                    break;
                }

                ++i;
            }

            // All segmenters are at their end, so the next segment is read and written to all of
            // them, and the loop retries; a null segment ends the stream.
            if (minRangeInSegment == null)
            {
                if (_forAppendixEnum != ForAppendixEnum.None)
                {
                    return null;
                }

                // Captured before ReadText advances _currentLine, so the new segment's tokens
                // start right after the characters already consumed.
                var offset = _currentLine;
                var text = ReadText(_textReader);
                if (text == null)
                {
                    return null;
                }

                Write(text, offset);
                continue;
            }

            // Keeps the smallest start, then the smallest end; example: with segmenter 0 at (0,2)
            // and segmenters 1 and 2 at (0,1), segmenter 1 is chosen and segmenter 2 is recorded
            // as the same range.
            var minToken = minRangeInSegment.Current;
            var sameRangeNum = 0;
            for (var j = i + 1; j < _segmenterNum; ++j)
            {
                var segmenter = _segmenterArrayForWrite[j];
                if (segmenter.IsEnd)
                {
                    continue;
                }

                var startDiff = segmenter.Current.StartOffset - minToken.StartOffset;
                if (startDiff < 0)
                {
                    minToken = segmenter.Current;
                    minRangeInSegment = segmenter;
                }
                else if (startDiff == 0)
                {
                    var endDiff = segmenter.Current.EndOffset - minToken.EndOffset;
                    if (endDiff < 0)
                    {
                        minRangeInSegment = segmenter;
                        minToken = segmenter.Current;
                    }
                    else if (endDiff == 0)
                    {
                        _segmenterArrayForRead[sameRangeNum++] = segmenter;
                    }
                }
            }

            // Segmenters holding the same range move on as well.
            for (var k = 0; k < sameRangeNum; ++k)
            {
                var same = _segmenterArrayForRead[k];
                same.Consume();
                same.MoveNext();
            }

            // Checked before MoveNext because it inspects the mapping's current token.
            var isLongWord = IsLongWordOfWriter(minRangeInSegment);
            minRangeInSegment.Consume();
            minRangeInSegment.MoveNext();
            // Long unknown words from the writer segmenter are consumed but never returned.
            if (isLongWord)
            {
                continue;
            }

            // Same text and range as the last accepted token: dropped as a repeat.
            if (VeltaZaTokenHelper.HasValue(_lastToken) && minToken.EndOffset == _lastToken.EndOffset &&
                minToken.StartOffset == _lastToken.StartOffset && minToken.Text == _lastToken.Text)
            {
                continue;
            }

            // Tokens longer than 50 characters are dropped.
            if (minToken.Text.Length > 50)
            {
                continue;
            }

            if (minToken.StartOffset < MinStartOffset)
            {
                continue;
            }

            return minToken;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Accept(VeltaZaToken token)
    {
        // Equal starts are allowed, so a token and its delimiter parts sharing a start pass; any
        // smaller start throws with the field name and text.
        if (token.StartOffset < _lastStartOffset)
        {
            throw new ArgumentException(
                $"offsets must not go backwards startOffset={token.StartOffset} is < lastStartOffset={_lastStartOffset} for field '{_veltaZaZhCo.FieldName}' with text '{_allText}'");
        }

        _tokenCount++;
        _lastToken = token;
        _lastStartOffset = token.StartOffset;
        if (token.EndOffset > _lastEndOffset)
        {
            _lastEndOffset = token.EndOffset;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsLongWordOfWriter(VeltaZaMultiSegmentationMapping mapping)
    {
        // Only tokens from VeltaZaWriterTokenizer are checked, with a limit of 10 characters.
        if (mapping.implement is VeltaZaWriterTokenizer)
        {
            return IsLongWord(mapping.Current, 10);
        }

        return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsLongWord(in VeltaZaToken token, int maxLength = 10)
    {
        // A Letter token longer than maxLength that the dictionary lacks counts as long; an
        // 11-letter unknown word is long, while a 10-letter word never is.
        if (token.WordType != VeltaZaWordType.Letter)
        {
            return false;
        }

        if (token.Text.Length > maxLength)
        {
            return !VeltaZaDictionary.ContainsWord(ref token.Text);
        }

        return false;
    }

    internal TextReader Input => m_input;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Reset()
    {
        // Init rebuilds all per-stream state from m_input; clearing _isDisposed lets a later
        // Dispose run again.
        base.Reset();
        Init(m_input);
        _isDisposed = false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public string Init(TextReader? newInput)
    {
        base.ClearAttributes();
        _tokenCount = 0;
        _allText = null;
        _currentLine = 0;
        _lastStartOffset = 0;
        _lastEndOffset = 0;

        // Offsets and counters restart at zero, so the word delimiter's state is reset as well.
        _wordDelimiter?.Reset();

        _currentDelimiter = null;
        _textReader = newInput;
        var input = _textReader;
        if (input is VeltaZaVeltaZaReader)
        {
            input.Dispose();
        }

        string text;
        // The illegal-state sentinel reader yields no text, so the stream is empty.
        if (ReferenceEquals(newInput, VeltaZaIllegalStateReader.Instance))
        {
            text = null;
            _current = null;
            _allText = null;
        }
        else if (newInput is StringReader stringReader)
        {
            // The whole string is kept in _allText; it is read in segments only when it is at
            // least MaxTextLength long.
            var tempWholeText = stringReader.ReadToEnd();
            _allText = tempWholeText;
            if (tempWholeText.Length >= MaxTextLength)
            {
                _textReader = new VeltaZaVeltaZaReader(tempWholeText, newInput);
                _forAppendixEnum = ForAppendixEnum.None;
                text = ReadText(_textReader);
            }
            else
            {
                _forAppendixEnum = ForAppendixEnum.None;
                _current = null;
                text = tempWholeText;
            }
        }
        else
        {
            // Other readers are read one segment at a time, and with _allText null no raw token is
            // produced.
            _forAppendixEnum = ForAppendixEnum.None;
            text = ReadText(newInput);
            _allText = null;
        }

        if (text == null)
        {
            _isInputEmpty = true;
            _current = "";
            ClearSegmenters();
        }
        else if (text.Length > MaxTextLength)
        {
            _current = "";
            _isInputEmpty = true;
            ClearSegmenters();
        }
        else
        {
            _isInputEmpty = false;
            Write(text, 0);
        }

        return text;
    }

    private string ReadText(TextReader? input)
    {
        // _currentLine grows by the segment length plus skipped characters; with 100 read and 2
        // skipped from zero, the next segment's offset base is 102.
        var text = VeltaZaReaderHelper.ReadSegment(input, out var skipped);
        _currentLine += (text?.Length ?? 0) + skipped;
        _current = text;
        return text;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void Write(string text, int offset = 0)
    {
        // Pending and last tokens refer to the previous segment, so they are dropped;
        // _lastStartOffset is kept, so ordering is still checked across segments.
        ClearTokens();
        if (string.IsNullOrEmpty(text))
        {
            ClearSegmenters();
        }
        else if (text.Length > MaxTokenizeLength)
        {
            text = text.Substring(0, MaxTokenizeLength);
        }

        for (var i = 0; i < _segmenterNum; ++i)
        {
            var record = _segmenterArrayForWrite[i];
            // Every segmenter tokenizes the same text with the same offset base, and MoveNext
            // positions each on its first token.
            record.SetEnumerator(record.implement.Tokenize(text, in _veltaZaZhCo, offset).GetEnumerator());
            record.MoveNext();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ClearSegmenters()
    {
        ClearTokens();
        var j = 0;
        while (j < _segmenterNum)
        {
            // Each mapping gets an empty enumerator, so it yields no more tokens from the old
            // text.
            this._segmenterArrayForWrite[j].SetEnumerator(Enumerable.Empty<VeltaZaToken>().GetEnumerator());
            ++j;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void ClearTokens()
    {
        _pending = null;
        _lastToken = null;
    }

    protected override void Dispose(bool disposing)
    {
        if (_isDisposed)
        {
            return;
        }

        // Releases each mapping and drops text references; repeated calls return early until
        // Reset.
        base.Dispose(disposing);
        this._textReader = null;
        _allText = null;
        _current = null;

        if (_segmenterArrayForWrite != null)
        {
            var array = _segmenterArrayForWrite;
            var index = 0;
            while (index < array.Length)
            {
                array[index].Dispose();
                ++index;
            }
        }

        _wordDelimiter?.Reset();

        _isDisposed = true;
    }

    #endregion Read

    /// <summary>
    /// Only None is ever assigned, and Char2Token reads further input only while the value is None.
    /// </summary>
    private enum ForAppendixEnum : byte
    {
        None = 0,
        IsRead = 0,
    }
}
