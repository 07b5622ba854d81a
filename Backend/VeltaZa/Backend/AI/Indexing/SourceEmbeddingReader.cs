namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Reads the sources' embeddings (registered by the semantic indexing module).
/// </summary>
internal class SourceEmbeddingReader : ISourceEmbeddingReader
{
}
