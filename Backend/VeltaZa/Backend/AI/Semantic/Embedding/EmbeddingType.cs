namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// The kind of an embedding, by its sequence (EmbeddingData.GetEmbeddingType): the file's name, a fragment, a named entity.
/// </summary>
internal enum EmbeddingType
{
    FILE,
    FRAGMENT,
    NER
}
