using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A text searched in fields (gh_eval_j4, SearchFieldExpr of the Study generation).
/// </summary>
internal class gh_eval_j4
{
    public gh_eval_j4(string text, string[] fieldNames, KeywordMatchOptions searchMode, SearchOccurrence pattern, bool fuzzy, bool caseSensitive, bool exact)
    {
        Text = text;
        FieldNames = fieldNames;
        SearchMode = searchMode;
        Pattern = pattern;
    }

    public gh_eval_j4(gh_eval_ju expression)
        : this((expression as gh_eval_j5)?.r, (expression as gh_eval_j5)?.eval_p, expression.eval_c, default, false, false, false)
    {
    }

    public string Text { get; }

    public string[] FieldNames { get; }

    public KeywordMatchOptions SearchMode { get; }

    public SearchOccurrence Pattern { get; }
}
