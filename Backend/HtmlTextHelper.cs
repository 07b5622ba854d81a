/*
 * Cleans text taken from HTML: StripTags removes anything between angle brackets plus the literal
 * "&nbsp;", StripEntities removes entity-like runs, and ReplaceSeparators (also reached through
 * NormalizeSeparators) turns punctuation, angle brackets and underscores into single spaces. The
 * two regexes are built once in the static constructor and shared by every call.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal class HtmlTextHelper
{
    private static readonly Regex TagRegex;
    private static readonly Regex EntityRegex;
    static HtmlTextHelper()
    {
        TagRegex = new Regex("<[^>]*>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        // The lazy ".*?" ends each match at the first semicolon after an ampersand, and an
        // ampersand with no later semicolon is left in place.
        EntityRegex = new Regex("&.*?;", RegexOptions.Compiled);
    }

    public static string NormalizeSeparators(string value)
    {
        return ReplaceSeparators(value);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool IsSeparator(char value)
    {
        if (char.IsPunctuation(value))
        {
            return true;
        }
        // '<' and '>' are Unicode math symbols, not punctuation, so char.IsPunctuation does not
        // catch them.
        if (value == '<')
        {
            return true;
        }
        if (value == '>')
        {
            return true;
        }
        return (value == '_');
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string ReplaceSeparators(string value)
    {
        if (value == null)
        {
            return null;
        }
        // Each input char adds at most one output char, so the buffer never overflows.
        char[] chArray2 = new char[value.Length];
        int index = 0;
        bool lastWasSpace = false;
        for (int position = 0; position < value.Length; position++)
        {
            char ch2 = value[position];
            // A run of separators becomes one space, so "a,,b" gives "a b". A real space is not a
            // separator, so "a, b" gives "a  b" with two spaces.
            if (IsSeparator(ch2))
            {
                if (!lastWasSpace)
                {
                    lastWasSpace = true;
                    chArray2[index] = ' ';
                    index++;
                }
            }
            else
            {
                lastWasSpace = false;
                chArray2[index] = ch2;
                index++;
            }
        }
        return new ReadOnlySpan<char>(chArray2, 0, index).ToString();
    }

    public static string StripTags(string value)
    {
        if (value == null)
        {
            return null;
        }
        if (value.Length == 0)
        {
            return "";
        }
        // "&nbsp;" is removed after the tags and is not replaced by a space.
        return TagRegex.Replace(value, "").Replace("&nbsp;", "");
    }

    public static string StripEntities(string value)
    {
        return EntityRegex.Replace(value, "");
    }
}
