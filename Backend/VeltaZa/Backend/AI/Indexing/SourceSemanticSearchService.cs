namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic search of a source (registered by the semantic indexing module).
/// </summary>
internal class SourceSemanticSearchService
{
}
