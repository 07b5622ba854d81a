/// <summary>
/// A search's context (gh_eval_arb): the query it runs for.
/// </summary>
internal class gh_eval_arb
{
    public gh_eval_arb(gh_eval_a1z query)
    {
        Query = query;
    }

    public gh_eval_a1z Query { get; }
}
