/// <summary>
/// A query text with its search mode (gh_eval_j7).
/// </summary>
internal class gh_eval_j7 : gh_eval_ju
{
    public gh_eval_j7(string text, gh_eval_j8 occur, gh_eval_jv searchMode) : base(occur, searchMode)
    {
        Text = text;
    }

    public string Text { get; }

    public gh_eval_jv SearchMode => eval_c;
}
