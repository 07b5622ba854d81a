namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// One item found and the text it was found by.
/// </summary>
internal class AggregatedSearchItemDto<T>
{
    public T Entity { get; set; }

    public double Score { get; set; }

    public TextBlockGroupDto BlockGroup { get; set; }
}
