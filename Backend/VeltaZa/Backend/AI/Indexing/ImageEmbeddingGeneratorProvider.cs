using VeltaZa.AI.Embedding;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Provides the image embedding generator (registered by the semantic indexing module).
/// </summary>
internal class ImageEmbeddingGeneratorProvider : IEmbeddingGeneratorProvider
{
}
