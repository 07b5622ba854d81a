using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// An item of a query text group (gh_eval_j6) with its search mode.
/// </summary>
internal class gh_eval_j6 : gh_eval_ju
{
    public gh_eval_j6(SearchOccurrence occur, KeywordMatchOptions searchMode) : base(occur, searchMode)
    {
    }

    public KeywordMatchOptions SearchMode => eval_c;
}
