namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// How many of a source's hits a paged search has read.
/// </summary>
internal class PaginationSourceState
{
    public int SkipCount { get; set; }
}
