/*
 * Keeps one shared predictor per model name, built lazily by the concrete subclass, along with the
 * current options in a volatile field. Init must run before any CreatePredictor or
 * CreateDedicatedPredictor call, or those calls throw NotInitException. Rebuild swaps in different
 * options and empties the cache, so later calls build fresh predictors. Dedicated predictors skip
 * the cache entirely.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Priravio.Startup.Init;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Generic base class for face predictor providers that manages options
/// and predictor instance lifecycle.
/// </summary>
/// <typeparam name="TPredictor">The concrete predictor type.</typeparam>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public abstract class FacePredictorProviderBase<TPredictor> : IFacePredictorProvider where TPredictor : class, IFacePredictor
{
    /// <summary>
    /// Cache keyed by the model name cast to string; concurrent GetOrAdd callers may each run the
    /// factory, but only one instance is stored and returned to all of them.
    /// </summary>
    private readonly ConcurrentDictionary<string, TPredictor> _predictors = new();
    private FaceRecognitionPredictorOptions? _options;
    private bool _initialized;

    /// <summary>
    /// Get predictor definitions from attributes.
    /// </summary>
    public abstract IEnumerable<PredictorDef> GetDefinitions();

    /// <summary>
    /// Create concrete predictor instance.
    /// </summary>
    public abstract TPredictor DoCreatePredictor(ModelName modelName, FaceRecognitionPredictorOptions options);

    /// <summary>
    /// Create pooled predictor of specific model.
    /// </summary>
    public abstract IPooledPredictor<IFacePredictor> CreatePooledPredictor(ModelName modelName, TPredictor predictor);

    protected FaceRecognitionPredictorOptions? Options => Volatile.Read(ref _options);

    /// <summary>
    /// Rebuild predictor provider.
    /// </summary>
    public virtual IFacePredictorProvider Rebuild(FaceRecognitionPredictorOptions options)
    {
        // Equality here compares only the Gpu value, so options with an equal Gpu keep the
        // existing cache.
        if (EqualityComparer<FaceRecognitionPredictorOptions>.Default.Equals(options, _options))
            return this;
        Volatile.Write(ref _options, options);
        // Emptying the cache makes the next CreatePredictor build with the new options.
        _predictors.Clear();
        return this;
    }

    public void Init(FaceRecognitionPredictorOptions options)
    {
        Volatile.Write(ref _options, options);
        _initialized = true;
    }

    public IFacePredictor CreatePredictor(ModelName modelName)
    {
        // Before Init the options may be null, but the initialization check in the overload below
        // throws first.
        return CreatePredictor(modelName, Volatile.Read(ref _options)!);
    }

    public IFacePredictor CreatePredictor(ModelName modelName, FaceRecognitionPredictorOptions options)
    {
        if (!_initialized) throw new NotInitException(GetType(), "Face predictor provider not initialized");
        string key = (string)modelName;
        // The options argument is used only when the key is absent; a cached predictor is returned
        // even if it was built with other options.
        if (_predictors.TryGetValue(key, out var predictor)) return predictor;
        return _predictors.GetOrAdd(key, _ => DoCreatePredictor(modelName, options));
    }

    public IFacePredictor CreateDedicatedPredictor(ModelName modelName, FaceRecognitionPredictorOptions options)
    {
        if (!_initialized) throw new NotInitException(GetType(), "Face predictor provider not initialized");
        // Builds a new, uncached instance on each call.
        return DoCreateDedicatedPredictor(modelName, options);
    }

    public IPooledPredictor<IFacePredictor> CreatePooledPredictor(ModelName modelName, IFacePredictor predictor)
    {
        // Throws InvalidCastException if the predictor is not a TPredictor.
        return CreatePooledPredictor(modelName, (TPredictor)predictor);
    }

    protected virtual TPredictor DoCreateDedicatedPredictor(ModelName modelName, FaceRecognitionPredictorOptions options) => DoCreatePredictor(modelName, options);
}
