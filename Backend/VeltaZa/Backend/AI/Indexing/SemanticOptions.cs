using VeltaZa.AI.Embedding;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic options: where the embeddings are made (<see cref="EmbeddingMode.Local"/> unless set otherwise).
/// </summary>
internal class SemanticOptions
{
    public SemanticEmbeddingOptions Embedding { get; } = new();
}
