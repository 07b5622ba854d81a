using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A text searched in fields (SearchFieldExpr, SearchFieldExpr of the Study generation).
/// </summary>
internal class SearchFieldExpr
{
    public SearchFieldExpr(string text, string[] fieldNames, KeywordMatchOptions searchMode, SearchOccurrence pattern, bool fuzzy, bool caseSensitive, bool exact)
    {
        Text = text;
        FieldNames = fieldNames;
        SearchMode = searchMode;
        Pattern = pattern;
    }

    public SearchFieldExpr(ParsedQueryNode expression)
        : this((expression as ParsedQueryTerm)?.Text, (expression as ParsedQueryTerm)?.FieldNames, expression.MatchOptions, default, false, false, false)
    {
    }

    public string Text { get; }

    public string[] FieldNames { get; }

    public KeywordMatchOptions SearchMode { get; }

    public SearchOccurrence Pattern { get; }
}
