using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// One keyword of a file search: its text, the fields it is looked for in, how it matches and how it joins the others.
/// </summary>
internal class QueryText
{
    public QueryText(string text, string[] fieldNames, KeywordMatchOptions searchMode, SearchOccurrence occur)
    {
        Text = text;
        FieldNames = fieldNames;
        SearchMode = searchMode;
        Occur = occur;
    }

    public string Text { get; }

    public string[] FieldNames { get; }

    public KeywordMatchOptions SearchMode { get; }

    public SearchOccurrence Occur { get; }
}
