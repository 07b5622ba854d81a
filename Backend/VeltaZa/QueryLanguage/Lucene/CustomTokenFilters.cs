/*
 * Splits Windows-style path text into Lucene tokens, and splits identifier-like strings into
 * dictionary words. WindowsPathDriveNameTokenFilter reads the full text from its upstream stream
 * at Reset and detects a drive prefix such as "C:\" or a double-slash server prefix. For such text
 * it emits the whole text, then the prefix, then the upstream tokens that lie past the prefix.
 * WindowsPathWordDelimiterFilter sits above it and checks its state on every call, bypassing word
 * splitting while the whole text or prefix is being emitted. Reset must run before IncrementToken
 * on both filters, because the state and input references are set there.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Miscellaneous;
using Lucene.Net.Analysis.TokenAttributes;
using Lucene.Net.Analysis.Util;
using Lucene.Net.Util;

namespace VeltaZa.QueryLanguage.Lucene;
#region WindowsPathDriveNameTokenFilter
internal sealed class WindowsPathDriveNameTokenFilter : TokenFilter
{
    private readonly ICharTermAttribute _charTermAttribute;
    private readonly IOffsetAttribute _offsetAttribute;

    internal WindowsPathDriveNameTokenFilter(TokenStream input)
        : base(input)
    {
        _offsetAttribute = AddAttribute<IOffsetAttribute>();
        _charTermAttribute = AddAttribute<ICharTermAttribute>();
    }

    /// <summary>
    /// If true, the token will be forced to lower case.  Default true
    /// </summary>
    public bool MakeLowerCase = true;

    /// <summary>
    /// Upstream stream, cast from m_input at Reset; it is also told the prefix length so it knows
    /// how much text the prefix covers.
    /// </summary>
    internal WindowsPathDriveNameTokenFilterInputState _inputState;

    /// <summary>
    /// A path with a prefix moves WholeInput, DriveName, SkipDriveName, Done; other text moves
    /// Input, PassThrough; Input has no case of its own in IncrementToken and falls to the default
    /// branch.
    /// </summary>
    internal enum WindowsPathDriveNameTokenFilterState
    {
        WholeInput,
        DriveName,
        SkipDriveName,
        Input,
        PassThrough,
        Done
    }

    internal WindowsPathDriveNameTokenFilterState _state;
    internal string Input;
    internal string DriveName;
    private int _driveNameLength;
    private const string _cDrive = @"C:\";
    private bool disposed;
    [NonSerialized] private string _text;

    public override void Reset()
    {
        disposed = false;

        try
        {
            base.Reset();

        }
        catch (System.Exception)
        {
            throw;
        }

        // base.Reset runs first, so upstream is already reset when its Text is read; an input of
        // any other type makes this cast throw.
        var inputState = (WindowsPathDriveNameTokenFilterInputState)m_input;
        _inputState = inputState;
        var text = inputState.Text;
        Input = text;

        try
        {
            DoReset(inputState, text);
        }
        catch (System.Exception e)
        {
            // The wrapped exception carries the text and the current DriveName, so a failure can
            // be traced to the string that caused it.
            throw new LuceneQueryException($"WindowsPathDriveNameTokenFilter Reset error, text: {text} DriveName: {DriveName} {e.Message}", e);
        }
    }

    private void DoReset(WindowsPathDriveNameTokenFilterInputState inputState, string text)
    {
        // The length check guards the reads at indices 1 and 2; for "D:\data" with an accepted
        // letter the prefix is "D:\", length 3.
        if (!string.IsNullOrEmpty(text) && text.Length >= _cDrive.Length && text[1] == ':' && text[2] == '\\')
        {
            var letter = text[0];
            if (CharHelper.IsDriveLetter(ref letter))
            {
                DriveName = text.Substring(0, _cDrive.Length);
                _driveNameLength = DriveName.Length;
                inputState.SetDriveNameLength(_driveNameLength);
                _state = WindowsPathDriveNameTokenFilterState.WholeInput;
                return;
            }
        }

        // Text with no drive letter and no leading "\\" or "//" gets a zero prefix length and the
        // Input state: the whole text is emitted once, and upstream tokens then pass through.
        if (string.IsNullOrEmpty(text)
            || text.Length < 3
            || !((text[0] == '\\' && text[1] == '\\') || (text[0] == '/' && text[1] == '/')))
        {
            inputState.SetDriveNameLength(0);
            DriveName = null;
            _state = WindowsPathDriveNameTokenFilterState.Input;
            return;
        }

        // The search starts at index 3, past the leading pair and one name character; on Windows
        // "\\srv\share" finds '\' at 5, giving the prefix "\\srv\"; with no separator the whole
        // text is the prefix.
        var separator = PlatformHelper.IsWindows ? '\\' : '/';
        var index = text.IndexOf(separator, 3);
        DriveName = index != -1 ? text.Substring(0, index + 1) : text;
        _driveNameLength = DriveName.Length;
        inputState.SetDriveNameLength(_driveNameLength);
        _state = WindowsPathDriveNameTokenFilterState.WholeInput;
    }

    public override bool IncrementToken()
    {
        // Null text ends the stream at once; an empty string is not null and still yields one
        // empty token from the default branch.
        if (Input == null)
            return false;

        switch (_state)
        {
            case WindowsPathDriveNameTokenFilterState.WholeInput:
                ClearAttributes();
                _charTermAttribute.Append(MakeLowerCase ? Input.ToLowerInvariant() : Input);
                _offsetAttribute.SetOffset(0, Input.Length);
                _state = WindowsPathDriveNameTokenFilterState.DriveName;
                return true;
            case WindowsPathDriveNameTokenFilterState.DriveName:
                ClearAttributes();
                _charTermAttribute.Append(MakeLowerCase
                    ? DriveName.ToLowerInvariant()
                    : DriveName);
                _offsetAttribute.SetOffset(0, _cDrive.Length);
                _state = WindowsPathDriveNameTokenFilterState.SkipDriveName;
                return true;
            case WindowsPathDriveNameTokenFilterState.SkipDriveName:
                // The offset attribute is shared with upstream, so the loop reads each pulled
                // token's start; for prefix length 3, tokens starting at 0 to 2 are dropped and
                // the first starting at 3 or later is returned.
                if (!_inputState.IncrementToken())
                {
                    _state = WindowsPathDriveNameTokenFilterState.Done;
                    return false;
                }

                while (_offsetAttribute.StartOffset < _driveNameLength)
                {
                    if (!_inputState.IncrementToken())
                    {
                        _state = WindowsPathDriveNameTokenFilterState.Done;
                        return false;
                    }
                }

                _state = WindowsPathDriveNameTokenFilterState.Done;
                return true;
            // Once the prefix is handled, or for text without a prefix, each call simply forwards
            // to upstream.
            case WindowsPathDriveNameTokenFilterState.PassThrough:
            case WindowsPathDriveNameTokenFilterState.Done:
                return _inputState.IncrementToken();
            // Reached in the Input state: emits the whole text once, then switches to
            // pass-through.
            default:
                ClearAttributes();
                _charTermAttribute.Append(MakeLowerCase ? Input.ToLowerInvariant() : Input);
                _offsetAttribute.SetOffset(0, Input.Length);
                _state = WindowsPathDriveNameTokenFilterState.PassThrough;
                return true;
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The flag turns a repeated Dispose into a no-op; Reset clears it so a reused filter can
        // be disposed again.
        switch (disposed)
        {
            case true:
                return;
        }

        base.Dispose(disposing);
        _inputState?.Dispose();
        disposed = true;
    }
}
#endregion

#region WindowsPathWordDelimiterFilter
/// <summary>
/// Splits path tokens with a WordDelimiterFilter while leaving the whole-text and prefix tokens
/// from WindowsPathDriveNameTokenFilter intact.
/// </summary>
internal sealed class WindowsPathWordDelimiterFilter(
        LuceneVersion version,
        TokenStream input,
        WordDelimiterFlags configurationFlags,
        CharArraySet protWords)
    : TokenFilter(input)
{
    private readonly ICharTermAttribute _charTermAttribute = input.AddAttribute<ICharTermAttribute>();
    private readonly IOffsetAttribute _offsetAttribute = input.AddAttribute<IOffsetAttribute>();
    private readonly ITypeAttribute _typeAttribute = input.AddAttribute<ITypeAttribute>();
    /// <summary>
    /// The delimiter filter wraps the same input, so each token comes from the drive filter either
    /// directly or after word splitting; the attributes above are shared with that input.
    /// </summary>
    private readonly WordDelimiterFilter wordDelimiterFilter = new(version, input, configurationFlags, protWords);
    [NonSerialized] private string Input;

    public override void Reset()
    {
        // Resetting the wrapped filter resets the shared input chain, which recomputes the drive
        // filter's state before IncrementToken reads it.
        wordDelimiterFilter.Reset();
        _inputState = (WindowsPathDriveNameTokenFilter)m_input;
    }

    private WindowsPathDriveNameTokenFilter _inputState;

    public override bool IncrementToken()
    {
        // While upstream is in WholeInput or DriveName, its tokens must not be split; in every
        // later state the delimiter pulls and splits, including the whole-text token emitted in
        // the Input state.
        var state = _inputState._state;
        switch (state)
        {
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.SkipDriveName:
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.Input:
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.Done:
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.PassThrough:
                return wordDelimiterFilter.IncrementToken();
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.WholeInput:
            case WindowsPathDriveNameTokenFilter.WindowsPathDriveNameTokenFilterState.DriveName:
                return _inputState.IncrementToken();
            default:
                throw new System.InvalidOperationException("Invalid state of _inputRef WindowsPathDriveNameTokenFilter");
        }
    }
}
#endregion

internal class LuceneStringUtil
{
    [NonSerialized] string query;
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static List<string> SmartSplitCamelCase(string nameOrCode)
    {
        // Once the buffer reaches this length, one dictionary prefix is peeled off even mid-run.
        int maxCollectionSize = 6;
        var result = new List<string>(nameOrCode.Length);
        var sb = new System.Text.StringBuilder(nameOrCode.Length * 2);
        // True while the current run is letters, including before the first character.
        var isLower = true;
        for (var i = 0; i < nameOrCode.Length; i++)
        {
            var texts = nameOrCode[i];

            switch (texts)
            {
                case >= 'A' and <= 'Z':
                case >= 'a' and <= 'z':
                    // A switch from non-letters to a letter flushes the non-letter run as one
                    // piece.
                    if (!isLower)
                    {
                        var span = sb.ToString();
                        sb.Clear();
                        result.Add(span);
                    }
                    sb.Append(char.ToLowerInvariant(texts));
                    isLower = true;
                    break;
                default:
                    // When a letter run ends, known words are peeled from its front and any
                    // leftover is flushed as one piece.
                    if (isLower)
                    {
                        Add(result, sb, true);
                        if (sb.Length > 0)
                        {
                            var span2 = sb.ToString();
                            sb.Clear();
                            result.Add(span2);
                        }
                    }
                    sb.Append(texts);
                    isLower = false;
                    break;
            }

            if (sb.Length >= maxCollectionSize)
                Add(result, sb, false);
        }

        // A final letter run is peeled the same way, and whatever remains in the buffer becomes
        // the last piece.
        if (isLower)
            Add(result, sb, true);
        if (sb.Length > 0)
            result.Add(sb.ToString());
        return result;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Add(List<string> last, System.Text.StringBuilder sb, bool recursive)
    {
        var dictionary = SplitWordDictionary.Default;
        for (var trimmed = 0; trimmed < sb.Length; trimmed++)
        {
            var word = sb.ToString(0, sb.Length - trimmed);
            if (!dictionary.Contains(word))
                continue;

            last.Add(word);
            var start = sb.Length - trimmed;
            var rest = sb.ToString(start, sb.Length - start);
            sb.Clear();
            sb.Append(rest.AsSpan());
            if (!recursive)
                return;
            if (rest.Length > 0)
                Add(last, sb, recursive);
        }
    }
}
