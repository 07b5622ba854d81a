using Priravio.ErrorHandling;
using VeltaZa.AI.Tokenization;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.Backend.AI.Semantic.Embedding;
using VeltaZa.Backend.AI.Semantic.Embedding.SentenceTransformers.MiniLM;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding.Pooled;

/// <summary>
/// The text embedding generator over the ONNX sentence encoder (035 <see cref="SentenceEncoder"/>), loaded once, on first
/// use, from the semantic model folder <c>&lt;program folder&gt;/models/SemanticFeature/v1</c> (<c>model.onnx</c> or
/// <c>model-big.onnx</c>, and <c>vocab.txt</c>).
/// </summary>
internal sealed class TextEmbeddingGenerator : ITextEmbeddingGenerator, IDisposable
{
    private readonly EmbeddingModelLocation _location;
    private readonly Lazy<SentenceEncoder> _encoder;

    public TextEmbeddingGenerator()
        : this(new EmbeddingModelLocation(Path.Combine(AppContext.BaseDirectory, "models", SemanticConstants.Property, "v1")))
    {
    }

    public TextEmbeddingGenerator(EmbeddingModelLocation location)
    {
        _location = location;
        _encoder = new Lazy<SentenceEncoder>(Load, LazyThreadSafetyMode.ExecutionAndPublication);
    }

    private SentenceEncoder Load()
    {
        if (!File.Exists(_location.GetOnnxModelPath()) || !File.Exists(_location.GetVocabPath()))
        {
            throw new BusinessException("SemanticModelNotFound", $"The semantic model is not installed ({_location.Directory}).");
        }

        return new SentenceEncoder(new PreTrainedTokenizer(_location.GetVocabPath()), _location);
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
