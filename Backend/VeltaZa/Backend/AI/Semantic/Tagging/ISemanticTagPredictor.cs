using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.Backend.AI.Semantic.Tagging;

/// <summary>The image taggers the indexing tags with: a model's pooled predictor (ImageRecognitionPredictorHost).</summary>
internal interface ISemanticTagPredictor
{
    IPooledPredictor<IImageTagPredictor>? GetPredictor(ImageModelType key);
}
