namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// The keywords of a file search.
/// </summary>
internal class QueryTextGroup
{
    public QueryTextGroup(QueryText[] items)
    {
        Items = items;
    }

    public QueryText[] Items { get; }
}
