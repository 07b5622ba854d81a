using VeltaZa.AI.Embedding;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The embedding side of the semantic options: its mode.
/// </summary>
internal class SemanticEmbeddingOptions
{
    public EmbeddingMode Mode { get; set; } = EmbeddingMode.Local;
}
