/*
 * Static string helpers for backend text handling. RemoveLineBreaks and ConcatToBuilder build
 * strings in a PooledStringBuilder sized up front: RemoveLineBreaks frees its builder itself,
 * while ConcatToBuilder hands its builder to the caller. The rest are stateless character and
 * string tests. Most of them check ASCII ranges directly, while ContainsUpper and the case
 * comparisons use char.IsUpper and char.IsLower, so they also accept non-ASCII letters.
 */
#pragma warning disable CS0618
using System.Linq.Expressions;
using System.Runtime.CompilerServices;


internal static class gh_eval_agc
{
    [NonSerialized]
    private static string lineBreak;
    public static string RemoveLineBreaks(string text)
    {
        // The text is split on CRLF, CR and LF, and whitespace-only lines are skipped, so the kept
        // lines are joined with no separator. For example, "a\r\n\r\n b\n  " gives "a b". The
        // capacity adds two characters per line, so it is never smaller than the result.
        string result = default; string[] lines = text.Split(["\r\n", "\r", "\n"], System.StringSplitOptions.RemoveEmptyEntries); PooledStringBuilder builder = new(text.Length + (lines.Length * "\r\n".Length));
        // Free sits in finally so the pooled builder goes back even if Append or ToString throws,
        // and result is read before Free runs.
        try { foreach (var line in lines) if (!string.IsNullOrWhiteSpace(line)) builder.Append(line); result = builder.ToString(); } finally { builder.Free(); }
        return result;
    }
    /// <summary>
    /// An empty string has no characters to reject, so it counts as whitespace.
    /// </summary>
    public static bool IsWhiteSpace(string text) { for (int index = default; index < text.Length;) { if (!char.IsWhiteSpace(text[index])) { return false; } index++; } return true; }
    /// <summary>
    /// Only a one-character string can match, so "//" or "" return false.
    /// </summary>
    public static bool IsDirectorySeparator(string text) { if (text.Length == 1) { return IsDirectorySeparator(text[0]); } return false; }
    public static bool IsDirectorySeparator(in char character) => character == System.IO.Path.DirectorySeparatorChar || character == System.IO.Path.AltDirectorySeparatorChar;
    public static bool ContainsDirectorySeparator(string text) => text.Contains(System.IO.Path.DirectorySeparatorChar) || text.Contains(System.IO.Path.AltDirectorySeparatorChar);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static PooledStringBuilder ConcatToBuilder(string[] parts)
    {
        // Null parts append an empty span and add nothing to the precomputed capacity. The builder
        // is returned unfreed, so the caller must call Free.
        int length = GetTotalLength(parts); PooledStringBuilder builder = new(length); foreach (var part in parts)
        { builder.Append(part == null ? default : part.AsSpan()); } return builder;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetTotalLength(string[] parts)
    {
        // Null entries count as zero, so ["ab", null, "c"] totals 3.
        int total = default; for (int index = default; index < parts.Length;) { total += parts[index]?.Length ?? 0; index++; } return total;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsCaseChange(in char first, in char second) => char.IsUpper(first) ? char.IsLower(second) : char.IsUpper(second);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSameCase(in char first, in char second) => char.IsUpper(first) ? char.IsUpper(second) : char.IsLower(second);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiAlphanumericOrSymbol(in string text)
    {
        for (int index = default; index < text.Length; index++)
        { char current = text[index]; if (IsAsciiLetterOrDigit(in current) || IsSymbolPunctuationOrSpace(current)) continue; return false; }
        return true;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiLetter(in char character) => character >= 'A' && character <= 'Z' || character >= 'a' && character <= 'z';
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiLetterOrDigit(in char character) => character >= 'A' && character <= 'Z' || character >= 'a' && character <= 'z' || character >= '0' && character <= '9';
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsAsciiLetters(in string text)
    {
        for (int index = default; index < text.Length; index++)
        {
            char current = text[index];
            if (!IsAsciiLetter(in current))
            { return false; }
        }
        return true;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSingleCaseAsciiWord(string text)
    {
        // The word must be all uppercase or all lowercase ASCII letters. "ABC" passes, while "Abc"
        // and "AB1" fail, and an empty string passes.
        var hasUpper = false; var hasLower = false; for (int index = default; index < text.Length; index++)
        {
            var current = text[index];
            if (current >= 'A' && current <= 'Z') { if (!hasLower) { hasUpper = true; } else return false; }
            else if (current >= 'a' && current <= 'z') { if (!hasUpper) { hasLower = true; } else return false; }
            else return false;
        }
        return true;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsAsciiLetter(in string text)
    {
        for (int index = default; index < text.Length; index++) { char current = text[index]; if (IsAsciiLetter(in current)) { return true; } }
        return false;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string[] SplitLines(this string text) => text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSymbolPunctuationOrSpace(char character) => StringExtensions.IsSymbolPunctuationOrSpace(character);
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSymbolPunctuationOrSpace(string text)
    {
        // True for an empty string, as with the other all-characters checks here.
        for (int index = default; index < text.Length; index++) { if (!IsSymbolPunctuationOrSpace(text[index])) { return false; } }
        return true;
    }
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool ContainsUpper(string text)
    {
        for (int index = default; index < text.Length; index++) { if (char.IsUpper(text[index])) { return true; } }
        return false;
    }
}
