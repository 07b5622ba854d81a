namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// How a lexical search request is served: the page size of each query's hits.
/// </summary>
internal record SearchRequestContext(int PageSize)
{
    public static readonly SearchRequestContext Default = new(50);
}
