namespace VeltaZa.AI.Semantic.Search;

/// <summary>
/// A semantic search request (the request of SemanticSearchHandler).
/// </summary>
internal class SemanticSearchRequest
{
}
