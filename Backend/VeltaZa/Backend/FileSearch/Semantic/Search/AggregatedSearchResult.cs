namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// The items found (best first) and how many items match in all.
/// </summary>
internal class AggregatedSearchResult<T>(int totalCount, List<AggregatedSearchItem<T>> items)
{
    public int TotalCount { get; } = totalCount;

    public List<AggregatedSearchItem<T>> Items { get; } = items;
}
