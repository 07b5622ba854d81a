using System.Text.RegularExpressions;

namespace Lucene.Net.QueryParsers.Classic;

[System.Diagnostics.DebuggerDisplay("Text = {Text}, Occur = {Occur}, SearchMode = {SearchMode}")]
internal class SearchClause
{
    public readonly gh_eval_jv Source;

    public readonly string Text;

    public readonly gh_eval_iq Terms;

    public readonly gh_eval_j8 Occur;

    public readonly bool IsQuoted;

    public readonly bool MatchWhole;

    public readonly Regex Pattern;

    public SearchClause(string text, gh_eval_iq terms, gh_eval_j8 occur, bool isQuoted, bool matchWhole, Regex pattern, gh_eval_jv source)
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
