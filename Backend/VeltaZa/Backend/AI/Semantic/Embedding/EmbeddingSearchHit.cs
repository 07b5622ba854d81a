namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// A hit of an embedding search (the items of EmbeddingSearchResults).
/// </summary>
internal sealed class EmbeddingSearchHit
{
}
