namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The ONNX embedding generator of the semantic indexing module (the text spans are embedded by TextEmbeddingGenerator).
/// </summary>
internal class OnnxEmbeddingGenerator
{
}
