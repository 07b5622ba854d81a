namespace Priravio.Collections.Pagination;

/// <summary>
/// A pagination given as a page number (from 1) and a page size.
/// </summary>
public class PageBasedPagination : IPagination
{
    public PageBasedPagination(int pageNumber, int pageSize, int maxTakeCount = 1000)
    {
        if (pageNumber < 1)
            throw new ArgumentException("pageNumber must be 1 or more", nameof(pageNumber));
        if (pageSize <= 0)
            throw new ArgumentException("pageSize must be 1 or more", nameof(pageSize));
        if (pageSize > maxTakeCount)
            throw new ArgumentException($"pageSize must not exceed {maxTakeCount}", nameof(pageSize));

        MaxTakeCount = maxTakeCount;
        SkipCount = (pageNumber - 1) * pageSize;
        TakeCount = pageSize;
    }

    public int SkipCount { get; set; }

    public int TakeCount { get; set; }

    [System.Text.Json.Serialization.JsonIgnore]
    public int MaxTakeCount { get; }
}
