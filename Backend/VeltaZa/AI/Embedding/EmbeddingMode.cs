namespace VeltaZa.AI.Embedding;

/// <summary>
/// Where the embeddings are made: here (the semantic model folder) or not.
/// </summary>
internal enum EmbeddingMode
{
    Local
}
