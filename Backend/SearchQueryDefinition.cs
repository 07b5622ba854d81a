/// <summary>
/// A search request of the similar search (SearchQueryDefinition): the query of a search context, which the query builder
/// (SearchQueryResolver) turns into the index's query.
/// </summary>
internal class SearchQueryDefinition
{
    private readonly FileSearchContext _context;

    public SearchQueryDefinition(FileSearchContext context)
    {
        _context = context;
    }

    public FileSearchContext GetSearchContext()
    {
        return _context;
    }
}
