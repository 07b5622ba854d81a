using VeltaZa.Backend.AI.Semantic;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled;

/// <summary>
/// The text embedding generator over the ONNX sentence encoder (035 <see cref="SentenceEncoder"/>) of the semantic model's
/// files (<see cref="SemanticModelFiles"/>: restored first when incomplete), loaded once, on first use.
/// </summary>
internal sealed class TextEmbeddingGenerator : ITextEmbeddingGenerator, IDisposable
{
    private readonly Lazy<SentenceEncoder> _encoder;

    public TextEmbeddingGenerator(SemanticModelFiles modelFiles, SemanticModelCache modelCache)
    {
        _encoder = new Lazy<SentenceEncoder>(() =>
        {
            if (!modelFiles.IsComplete())
            {
                modelFiles.Restore(null);
            }

            return new SentenceEncoder(modelFiles, modelCache);
        }, LazyThreadSafetyMode.ExecutionAndPublication);
    }

    public Task<float[][]> GenerateAsync(string[] texts, CancellationToken cancellationToken = default)
    {
        if (texts.Length == 0)
        {
            return Task.FromResult(Array.Empty<float[]>());
        }

        return _encoder.Value.GetEmbeddingAsync(texts, cancellationToken);
    }

    public void Dispose()
    {
        if (_encoder.IsValueCreated)
        {
            _encoder.Value.Dispose();
        }
    }
}
