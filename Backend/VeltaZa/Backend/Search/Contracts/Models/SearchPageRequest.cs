namespace VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// The page a search request asks for (SearchPageRequest): how many hits to skip and how many to take.
/// </summary>
internal class SearchPageRequest
{
    public int SkipCount { get; set; }

    public int TakeCount { get; set; } = 20;
}
