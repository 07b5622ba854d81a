namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The store of the sources' embeddings (registered by the semantic indexing module).
/// </summary>
internal interface ISourceEmbeddingStore
{
}
