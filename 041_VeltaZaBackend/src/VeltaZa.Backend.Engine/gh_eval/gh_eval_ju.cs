/// <summary>
/// A node of a parsed query (gh_eval_ju): how it joins the query (b: should, must or not) and how its text is matched
/// (eval_c: the item's search mode).
/// </summary>
internal abstract class gh_eval_ju
{
    protected gh_eval_ju(gh_eval_j8 occur, gh_eval_jv searchMode)
    {
        b = occur;
        eval_c = searchMode;
    }

    public gh_eval_j8 b { get; }

    public gh_eval_jv eval_c { get; }
}
