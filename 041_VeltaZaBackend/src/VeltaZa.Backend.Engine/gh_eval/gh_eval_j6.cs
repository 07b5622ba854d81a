/// <summary>
/// An item of a query text group (gh_eval_j6) with its search mode.
/// </summary>
internal class gh_eval_j6 : gh_eval_ju
{
    public gh_eval_j6(gh_eval_j8 occur, gh_eval_jv searchMode) : base(occur, searchMode)
    {
    }

    public gh_eval_jv SearchMode => eval_c;
}
