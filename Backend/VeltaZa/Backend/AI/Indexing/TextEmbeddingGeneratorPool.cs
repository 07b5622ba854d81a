namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The pool of text embedding generators (registered by the semantic indexing module).
/// </summary>
internal class TextEmbeddingGeneratorPool
{
}
