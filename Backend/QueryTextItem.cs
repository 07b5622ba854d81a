using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A query text with its search mode (QueryTextItem).
/// </summary>
internal class QueryTextItem : ParsedQueryNode
{
    public QueryTextItem(string text, SearchOccurrence occur, KeywordMatchOptions searchMode) : base(occur, searchMode)
    {
        Text = text;
    }

    public string Text { get; }

    public KeywordMatchOptions SearchMode => MatchOptions;
}
