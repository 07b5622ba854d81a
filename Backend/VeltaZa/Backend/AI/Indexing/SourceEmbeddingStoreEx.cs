namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The extended source embedding store (registered by the semantic indexing module).
/// </summary>
internal class SourceEmbeddingStoreEx
{
}
