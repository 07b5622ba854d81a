using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace VeltaZa.AI.ImageRecognition.Predictor;

/// <summary>The image taggers of the installed predictor extensions: the predictor of a model (ImageTaggerPluginManager).</summary>
internal interface IImageTagPredictorManager
{
    /// <summary>The predictor of <paramref name="modelType"/>; none when no extension has that model.</summary>
    IImageTagPredictor? Load(TagModel modelType);
}
