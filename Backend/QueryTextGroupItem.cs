using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// An item of a query text group (QueryTextGroupItem) with its search mode.
/// </summary>
internal class QueryTextGroupItem : ParsedQueryNode
{
    public QueryTextGroupItem(SearchOccurrence occur, KeywordMatchOptions searchMode) : base(occur, searchMode)
    {
    }

    public KeywordMatchOptions SearchMode => MatchOptions;
}
