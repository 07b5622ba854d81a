namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Maps semantic search results (registered by the semantic indexing module).
/// </summary>
internal class SemanticSearchResultMapper
{
}
