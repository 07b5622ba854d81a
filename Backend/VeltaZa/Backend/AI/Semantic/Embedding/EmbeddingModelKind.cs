namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// The kinds of text embedding model.
/// </summary>
internal enum EmbeddingModelKind
{
    MiniLM = 0,
    BGEM3 = 1
}
