/// <summary>
/// What the query service (gh_eval_aq8) makes of a query for a search: its search context (eval_d).
/// </summary>
internal class gh_eval_arc
{
    private readonly gh_eval_arb _context;

    public gh_eval_arc(gh_eval_arb context)
    {
        _context = context;
    }

    public gh_eval_arb eval_d()
    {
        return _context;
    }
}
