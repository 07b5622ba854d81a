namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The context of the embedding generators of a scope (registered by the semantic indexing module).
/// </summary>
internal class EmbeddingGeneratorContext
{
}
