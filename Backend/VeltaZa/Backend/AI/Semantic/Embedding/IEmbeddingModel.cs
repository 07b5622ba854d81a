namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// An embedding of an indexed file: its kind is told by <see cref="GetEmbeddingType"/>.
/// </summary>
internal interface IEmbeddingModel
{
    EmbeddingType GetEmbeddingType();
}
