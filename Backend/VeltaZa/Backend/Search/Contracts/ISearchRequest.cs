namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A search as the searches of its parts see it: what was asked, and how many hits each part may bring.
/// </summary>
internal interface ISearchRequest
{
    SearchRequestOptions Request { get; }

    int MaxLeafTakeCount { get; }
}
