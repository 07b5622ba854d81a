/*
 * Provides helpers for reading ANTLR tokens, along with small holder types. The token helpers
 * strip and test surrounding double quotes, check whether a character range lies inside a token,
 * and look at the single token after a given position. FormattedString keeps a raw and a formatted
 * string, and can keep a per-character record of replacements made while building the formatted
 * text. PositionedText pairs a string with an Offset, and NoOpHandler has an Execute that does
 * nothing.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;
using global::VeltaZa.QueryLanguage;
using global::Antlr4.Runtime;
using global::System.Collections;
using global::System.Runtime;
using global::System.Text.RegularExpressions;
using global::System.Collections.ObjectModel;
using global::System.IO;
using global::System.Runtime.CompilerServices;
using global::System.Diagnostics;
using global::System.Runtime.Serialization;
using async = global::System.Threading.Tasks;
using threading = global::System.Threading;
using Microsoft.CodeAnalysis.Scripting;
using global::System.Collections.Immutable;
using global::System.Reflection;

static class TokenExtensions
{
    /// <summary>
    /// Token type number that IsIdentifier compares against.
    /// </summary>
    private const int IdentifierTokenType = 14;

    public static string GetUnquotedText(this IToken token)
    {
        return TokenExtensions.Unquote(token.Text);
    }
    /// <summary>
    /// Drops the first and last characters without checking them: "\"abc\"" (length 5) gives
    /// Substring(1, 3) = "abc". Text shorter than two characters makes Substring throw.
    /// </summary>
    public static string Unquote(string text)
    {
        return text.Substring(1, text.Length - 2);
    }
    /// <summary>
    /// True when start..stop lies inside the token's inclusive StartIndex..StopIndex. For a token
    /// spanning 10..15, (11, 15) is true and (9, 12) is false.
    /// </summary>
    public static bool Covers(this IToken token, in int start, in int stop)
    {
        return start >= token.StartIndex && stop <= token.StopIndex;
    }
    public static bool IsEof(this IToken token)
    {
        return token.Type == global::Antlr4.Runtime.TokenConstants.EOF;
    }
    public static IToken FindNextOfType(IList<IToken> tokens, in int index, int type)
    {
        return TokenExtensions.FindNext(tokens, in index, (IToken token) => token.Type == type);
    }
    public static IToken FindNextOfType(IList<IToken> tokens, IToken current, int type)
    {
        return TokenExtensions.FindNext(tokens, current, (IToken token) => token.Type == type);
    }
    /// <summary>
    /// Uses the token's TokenIndex as its position in the list, so the token must belong to that
    /// list.
    /// </summary>
    public static IToken FindNext(IList<IToken> tokens, IToken current, Func<IToken, bool> predicate)
    {
        int index = current.TokenIndex;
        return TokenExtensions.FindNext(tokens, in index, predicate);
    }
    /// <summary>
    /// Checks only the token right after index, not any later one. It returns null when no token
    /// follows or the predicate rejects it. With Count 4 and index 3, 4 &lt; 4 fails and null is
    /// returned.
    /// </summary>
    public static IToken FindNext(IList<IToken> tokens, in int index, Func<IToken, bool> predicate)
    {
        if (index + 1 < tokens.Count)
        {
            return predicate(tokens[index + 1]) ? tokens[index + 1] : null;
        }
        return null;
    }
    public static bool IsQuoted(this IToken token)
    {
        return TokenExtensions.IsQuoted(token.Text);
    }
    /// <summary>
    /// The last character is tested only if the first is a quote. A lone quote counts as quoted
    /// because it is both first and last, and empty text throws on text[0].
    /// </summary>
    public static bool IsQuoted(string text)
    {
        bool num = text[0] == '\"';
        bool flag = num;
        if (flag)
        {
            num = (text[text.Length - 1] == '\"');
            flag = num;
        }
        return flag;
    }
    /// <summary>
    /// Returns false for a null token instead of throwing.
    /// </summary>
    public static bool IsIdentifier(this IToken token)
    {
        return token is not null && token.Type == IdentifierTokenType;
    }
}
[DebuggerDisplay("{Formatted}, Raw = {Raw}, HasFormatted = {HasFormatted}")]
internal class FormattedString : object
{
    private readonly string raw;
    private readonly string formatted;
    private readonly FormattedString.Segment[] segments;

    public string Raw
    {
        get
        {
            return this.raw;
        }
    }

    public string Formatted
    {
        get
        {
            return this.formatted;
        }
    }

    public bool HasFormatted
    {
        get
        {
            // A formatted form counts as present only when a segments array exists.
            return this.segments != null;
        }
    }

    public override string ToString()
    {
        return this.formatted;
    }

    /// <summary>
    /// Appends the replacement to builder and records at new_index which raw character (possibly
    /// none) at raw_index produced it. The segments array must exist and be long enough to hold
    /// new_index.
    /// </summary>
    private void AppendReplacement(char? ch, char replacement_char, int raw_index, int new_index, StringBuilder builder, bool used_replacement_char = false)
    {
        builder.Append(replacement_char);
        this.segments[new_index] = new FormattedString.Segment
        {
            UsedReplacementChar = used_replacement_char,
            RawChar = ch,
            RawIndex = raw_index,
            NewIndex = new_index,
            FormattedText = replacement_char.ToString()
        };
    }

    /// <summary>
    /// Immutable record of one output character. Its init-only properties can be set only in an
    /// object initializer, as in AppendReplacement.
    /// </summary>
    [DebuggerDisplay("RawChar = {RawChar}, RawOffset = {RawIndex}, NewOffset = {NewIndex}, FormattedText = {FormattedText}")]
    private readonly struct Segment
    {
        private readonly char? raw_char;
        private readonly int raw_index;
        private readonly string formatted_text;
        private readonly int new_index;
        private readonly bool used_replacement_char;

        public char? RawChar
        {
            get
            {
                return this.raw_char;
            }
            init
            {
                this.raw_char = value;
            }
        }

        public int RawIndex
        {
            get
            {
                return this.raw_index;
            }
            init
            {
                this.raw_index = value;
            }
        }

        public string FormattedText
        {
            get
            {
                return this.formatted_text;
            }
            init
            {
                this.formatted_text = value;
            }
        }

        public int NewIndex
        {
            get
            {
                return this.new_index;
            }
            init
            {
                this.new_index = value;
            }
        }

        public bool UsedReplacementChar
        {
            get
            {
                return this.used_replacement_char;
            }
            init
            {
                this.used_replacement_char = value;
            }
        }
    }
}
internal class PositionedText
{
    public string Text;
    public Offset Offset;

    public PositionedText(string text, Offset offset)
    {
        this.Text = text;
        this.Offset = offset;
    }
}
internal class NoOpHandler
{
    /// <summary>
    /// Does nothing, so calling it has no effect.
    /// </summary>
    public void Execute()
    {
    }
}
