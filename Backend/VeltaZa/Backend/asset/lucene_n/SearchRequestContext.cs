namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// How a lexical search request is served: the page size of each query's hits, and the fields searched (name, path and
/// content when none are given).
/// </summary>
internal record SearchRequestContext(int PageSize, string[]? Fields = null)
{
    public static readonly SearchRequestContext Default = new(50);
}
