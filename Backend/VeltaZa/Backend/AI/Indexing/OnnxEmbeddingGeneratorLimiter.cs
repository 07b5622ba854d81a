namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Limits the ONNX embedding runs (a singleton the semantic indexing module registers).
/// </summary>
internal class OnnxEmbeddingGeneratorLimiter
{
}
