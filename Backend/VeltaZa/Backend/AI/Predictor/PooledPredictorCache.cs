using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor.API;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.Backend.FileSearch.Semantic;

namespace VeltaZa.Backend.AI.Predictor;

/// <summary>The pooled predictors of one worker, one a model, got from the taggers when first asked for.</summary>
internal sealed class PooledPredictorCache
{
    private readonly ISemanticTagPredictor _semanticTagPredictor;
    private readonly IndexingBatchStrategy _batchStrategy;
    private readonly Dictionary<ImageModelType, IPooledPredictor<IImageTagPredictor>?> _predictors = new();

    public PooledPredictorCache(ISemanticTagPredictor semanticTagPredictor, IndexingBatchStrategy batchStrategy)
    {
        _semanticTagPredictor = semanticTagPredictor;
        _batchStrategy = batchStrategy;
    }

    public IPooledPredictor<IImageTagPredictor>? GetPredictor(ImageModelType modelType)
    {
        if (!_predictors.TryGetValue(modelType, out var predictor))
        {
            predictor = _semanticTagPredictor.GetPredictor(modelType);
            _predictors[modelType] = predictor;
        }

        return predictor;
    }

    public void Reset()
    {
        foreach (var predictor in _predictors.Values)
        {
            predictor?.Reset();
        }
    }
}
