namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// Where a text embedding model lies: a directory with <c>model.onnx</c> (or <c>model-big.onnx</c>, preferred when
/// present) and the tokenizer's <c>vocab.txt</c>.
/// </summary>
internal sealed class EmbeddingModelLocation(string directory)
{
    public string Directory { get; } = directory;

    public string GetOnnxModelPath()
    {
        var bigModelPath = Path.Combine(Directory, SemanticConstants.BigModelFileName);
        return File.Exists(bigModelPath) ? bigModelPath : Path.Combine(Directory, SemanticConstants.ModelFileName);
    }

    public string GetVocabPath() => Path.Combine(Directory, "vocab.txt");
}
