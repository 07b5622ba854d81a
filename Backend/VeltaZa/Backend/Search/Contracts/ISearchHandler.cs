namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Handles a search request of a kind.
/// </summary>
internal interface ISearchHandler<TRequest>
{
}
