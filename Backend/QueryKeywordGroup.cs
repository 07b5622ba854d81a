/// <summary>
/// A query text group (QueryKeywordGroup): its items.
/// </summary>
internal class QueryKeywordGroup
{
    public QueryKeywordGroup(QueryTextGroupItem[] items)
    {
        Items = items;
    }

    public QueryTextGroupItem[] Items { get; }
}
