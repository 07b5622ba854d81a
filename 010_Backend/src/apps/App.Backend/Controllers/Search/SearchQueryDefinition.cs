/// <summary>
/// A search request of the similar search (SearchQueryDefinition): the query of a search context, which the query builder
/// (SearchQueryResolver) turns into the index's query.
/// </summary>
internal class SearchQueryDefinition
{
    private readonly gh_eval_arb _context;

    public SearchQueryDefinition(gh_eval_arb context)
    {
        _context = context;
    }

    public gh_eval_arb GetSearchContext()
    {
        return _context;
    }
}
