namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// The hits of one part of a query, by file id.
/// </summary>
internal class QuerySearchResult
{
    public Dictionary<string, QuerySearchHit> Hits { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
