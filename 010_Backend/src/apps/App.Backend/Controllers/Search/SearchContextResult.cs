/// <summary>
/// What the query service (VolumeQueryService) makes of a query for a search: its search context (eval_d).
/// </summary>
internal class SearchContextResult
{
    private readonly gh_eval_arb _context;

    public SearchContextResult(gh_eval_arb context)
    {
        _context = context;
    }

    public gh_eval_arb GetSearchContext()
    {
        return _context;
    }
}
