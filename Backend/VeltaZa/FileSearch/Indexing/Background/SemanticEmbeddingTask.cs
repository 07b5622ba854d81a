namespace VeltaZa.FileSearch.Indexing.Background;

/// <summary>
/// A task of the embedding task queue of the semantic indexing module.
/// </summary>
internal class SemanticEmbeddingTask
{
}
