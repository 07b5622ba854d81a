/// <summary>
/// A part of a search request read from its text (a path hierarchy, a query in the query language).
/// </summary>
internal abstract class QueryElement
{
    protected QueryElement(QueryParseContext context)
    {
        Context = context;
    }

    public QueryParseContext Context { get; }
}
