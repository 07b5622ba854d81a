using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A query text with its search mode (gh_eval_j7).
/// </summary>
internal class gh_eval_j7 : gh_eval_ju
{
    public gh_eval_j7(string text, SearchOccurrence occur, KeywordMatchOptions searchMode) : base(occur, searchMode)
    {
        Text = text;
    }

    public string Text { get; }

    public KeywordMatchOptions SearchMode => eval_c;
}
