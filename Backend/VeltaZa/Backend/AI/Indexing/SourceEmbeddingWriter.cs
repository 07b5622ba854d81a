namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Writes the sources' embeddings (registered by the semantic indexing module).
/// </summary>
internal class SourceEmbeddingWriter : ISourceEmbeddingWriter
{
}
