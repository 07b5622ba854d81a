namespace VeltaZa.AI.Embedding;

/// <summary>
/// A provider of embedding generators (text and image, registered by the semantic indexing module).
/// </summary>
internal interface IEmbeddingGeneratorProvider
{
}
