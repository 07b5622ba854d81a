namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// The items found, best first, and how many there are in all.
/// </summary>
internal class AggregatedSearchResultDto<T>
{
    public int TotalCount { get; set; }

    public List<AggregatedSearchItemDto<T>> Items { get; set; } = [];
}
