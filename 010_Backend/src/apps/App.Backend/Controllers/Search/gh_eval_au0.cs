/// <summary>
/// A search request of the similar search (gh_eval_au0): the query of a search context, which the query builder
/// (gh_eval_au1) turns into the index's query.
/// </summary>
internal class gh_eval_au0
{
    private readonly gh_eval_arb _context;

    public gh_eval_au0(gh_eval_arb context)
    {
        _context = context;
    }

    public gh_eval_arb eval_o()
    {
        return _context;
    }
}
