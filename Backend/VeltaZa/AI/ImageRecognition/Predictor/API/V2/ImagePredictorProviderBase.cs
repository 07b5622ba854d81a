/*
 * Caches image tag predictors per model name and builds them through subclass factory methods
 * using the current options. Init or Rebuild must run before any creation call, or CheckState
 * throws. Rebuild swaps the options and empties the cache, so later CreatePredictor calls build
 * fresh predictors. GetTagLines walks the subclass definitions through that same cached path.
 */
using System.Collections.Concurrent;
using VeltaZa.AI.Predictor.API;
using Path = System.IO.Path;

namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public abstract class ImagePredictorProviderBase<TPredictor> : IImagePredictorProvider
    where TPredictor : class, IImageTagPredictor
{
    private readonly ConcurrentDictionary<string, TPredictor> _predictors = new();
    private readonly string _extensionDirectory;
    private ImageRecognitionPredictorOptions? _options;
    /// <summary>
    /// Set only by Init or by a Rebuild with different options; on a fresh provider Rebuild(null)
    /// equals the null options and leaves this false.
    /// </summary>
    private bool _hasInited;

    public string ExtensionDirectory => _extensionDirectory;

    public string ModelBaseDirectory => Path.Combine(ExtensionDirectory, "models");

    protected ImageRecognitionPredictorOptions? Options => Volatile.Read(in _options);

    public ImagePredictorProviderBase(string extensionDirectory)
    {
        _extensionDirectory = extensionDirectory;
    }

    protected string GetModelDirectory(ModelName modelName)
    {
        return Path.Combine(ModelBaseDirectory, modelName);
    }

    public virtual IImagePredictorProvider Rebuild(ImageRecognitionPredictorOptions? options)
    {
        // Equal options, including two nulls, return early and keep the cached predictors.
        if (EqualityComparer<ImageRecognitionPredictorOptions?>.Default.Equals(options, _options))
        {
            return this;
        }

        _hasInited = true;
        Volatile.Write(ref _options, options);
        _predictors.Select(x => x.Key).ToArray();
        // Emptying the cache makes each later CreatePredictor build with the options written
        // above.
        _predictors.Clear();
        return this;
    }

    public void Init(ImageRecognitionPredictorOptions? options = null)
    {
        _options = options;
        _hasInited = true;
    }

    public IImageTagPredictor CreatePredictor(ModelName modelName)
    {
        return CreatePredictor(modelName, Volatile.Read(in _options));
    }

    private void CheckState()
    {
        if (!_hasInited)
        {
            throw new ComponentNotInitializedException(GetType(), "PredictorProvider not initialized");
        }
    }

    /// <summary>
    /// The cache is keyed by model name only, so options passed here are ignored while that name is
    /// cached.
    /// </summary>
    public IImageTagPredictor CreatePredictor(ModelName modelName, ImageRecognitionPredictorOptions options)
    {
        CheckState();
        if (_predictors.TryGetValue(modelName, out var value))
        {
            return value;
        }

        // Under concurrent misses GetOrAdd may run the factory more than once, but every caller
        // gets the one stored predictor.
        return _predictors.GetOrAdd(modelName, _ => DoCreatePredictor(modelName, options));
    }

    public IImageTagPredictor CreateDedicatedPredictor(ModelName modelName, ImageRecognitionPredictorOptions options)
    {
        CheckState();
        // Dedicated predictors skip the cache.
        return DoCreateDedicatedPredictor(modelName, options);
    }

    protected virtual TPredictor DoCreateDedicatedPredictor(ModelName modelName,
        ImageRecognitionPredictorOptions options)
    {
        return DoCreatePredictor(modelName, options);
    }

    public abstract TPredictor DoCreatePredictor(ModelName modelName, ImageRecognitionPredictorOptions options);

    public virtual IPooledPredictor<IImageTagPredictor> CreatePooledPredictor(ModelName modelName,
        IImageTagPredictor predictor)
    {
        // The cast throws InvalidCastException for a predictor that is not a TPredictor.
        return CreatePooledPredictor(modelName, (TPredictor)predictor);
    }

    public abstract IPooledPredictor<IImageTagPredictor> CreatePooledPredictor(ModelName modelName, TPredictor predictor);

    public abstract IEnumerable<PredictorDef> GetDefinitions();

    public IEnumerable<KeyValuePair<ModelName, IList<TagLine>>> GetTagLines()
    {
        // Runs deferred, so CheckState fires on enumeration, and each definition fills the cache.
        foreach (var def in GetDefinitions())
        {
            yield return new KeyValuePair<ModelName, IList<TagLine>>(def.ModelName,
                CreatePredictor(def.ModelName).GetTagLines());
        }
    }
}
