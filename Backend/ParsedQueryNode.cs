using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A node of a parsed query (ParsedQueryNode): how it joins the query (b: should, must or not) and how its text is matched
/// (eval_c: the item's search mode).
/// </summary>
internal abstract class ParsedQueryNode
{
    protected ParsedQueryNode(SearchOccurrence occur, KeywordMatchOptions searchMode)
    {
        Occur = occur;
        MatchOptions = searchMode;
    }

    public SearchOccurrence Occur { get; }

    public KeywordMatchOptions MatchOptions { get; }
}
