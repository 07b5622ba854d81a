/*
 * Holds one parsed search clause: its raw text, the terms derived from it, how it must occur, its
 * quoting and whole-match flags, an optional regex, and the keyword options it came from.
 */
using System.Text.RegularExpressions;
using VeltaZa.Backend.Search.Contracts.Models;

namespace Lucene.Net.QueryParsers.Classic;

[System.Diagnostics.DebuggerDisplay("Text = {Text}, Occur = {Occur}, SearchMode = {SearchMode}")]
internal class SearchClause
{
    public readonly KeywordMatchOptions Source;

    public readonly string Text;

    public readonly NamedItemList Terms;

    public readonly SearchOccurrence Occur;

    public readonly bool IsQuoted;

    /// <summary>
    /// When set, SearchClauseList replaces this clause's terms with one word covering the whole
    /// text.
    /// </summary>
    public readonly bool MatchWhole;

    /// <summary>
    /// A non-null pattern makes SearchClauseList treat the clause as a pattern instead of as words.
    /// </summary>
    public readonly Regex Pattern;

    public SearchClause(string text, NamedItemList terms, SearchOccurrence occur, bool isQuoted, bool matchWhole, Regex pattern, KeywordMatchOptions source)
    {
        Source = source;
        Text = text;
        Terms = terms;
        Occur = occur;
        IsQuoted = isQuoted;
        MatchWhole = matchWhole;
        Pattern = pattern;
    }
}
