/*
 * Breaks text into word and punctuation tokens for an AiService subclass: CategoriseText splits on
 * whitespace separators, then SplitKeepingDelimiters turns each listed symbol into its own token,
 * lazily.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static class StringExtensions
{
    public static IEnumerable<string> SplitKeepingDelimiters(this string str, params char[] chars)
    {
        var iOffset = 0;
        var iPos = str.IndexOfAny(chars, iOffset);
        while (-1 != iPos)
        {
            // Skips empty fragments between adjacent delimiters, so "a,,b" yields "a", ",", ",",
            // "b".
            if (iPos - iOffset > 0)
                yield return str.Substring(iOffset, iPos - iOffset);
            yield return str.Substring(iPos, 1);
            iOffset = iPos + 1;
            iPos = str.IndexOfAny(chars, iOffset);
        }
        if (iOffset < str.Length)
            yield return str.Substring(iOffset);
    }
}

internal abstract class ContentExtractor : AiService
{
    protected ContentExtractor(Stream reader) : base(reader)
    {
    }

    protected override IEnumerable<string> CategoriseText(string text)
    {
        // StringSplitOptions.None keeps empty pieces from repeated spaces, but those produce no
        // tokens because SplitKeepingDelimiters yields nothing for an empty string.
        var singleWordsIndex = text.Split(new[] { " ", "   ", "\r\n" }, StringSplitOptions.None).SelectMany(s => s.SplitKeepingDelimiters(".,;:\\/?!#$%()=+-*\"'–_`<>&^@{}[]|~'".ToArray()));
        return singleWordsIndex;
    }
}
