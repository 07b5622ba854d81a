namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// Turns texts into embedding vectors.
/// </summary>
internal interface ITextEmbeddingGenerator
{
    Task<float[][]> GenerateAsync(string[] texts, CancellationToken cancellationToken = default);
}
