namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The embedding status of the sources (registered by the semantic indexing module).
/// </summary>
internal class SourceEmbeddingStatusAppService
{
}
