/*
 * Replaces each tag-like span with the same number of spaces, so character offsets in the text do
 * not shift.
 */
using System.Text.RegularExpressions;

internal static class HtmlTagBlanker
{
    private static readonly Regex TagPattern;

    private static string BlankOutTags(string text)
    {
        return TagPattern.Replace(text, match => new string(' ', match.Value.Length));
    }

    static HtmlTagBlanker()
    {
        // The lazy pattern ends each match at the first '>'. Because '.' does not match newlines,
        // a tag that spans lines is left unchanged.
        TagPattern = new Regex("<.*?>", RegexOptions.Compiled);
    }
}
