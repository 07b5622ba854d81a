/// <summary>
/// What the query service (VolumeQueryService) makes of a query for a search: its search context (eval_d).
/// </summary>
internal class SearchContextResult
{
    private readonly FileSearchContext _context;

    public SearchContextResult(FileSearchContext context)
    {
        _context = context;
    }

    public FileSearchContext GetSearchContext()
    {
        return _context;
    }
}
