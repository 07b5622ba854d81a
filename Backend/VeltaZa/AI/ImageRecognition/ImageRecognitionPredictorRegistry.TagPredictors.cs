using VeltaZa.AI.ImageRecognition.Predictor;
using VeltaZa.AI.ImageRecognition.Predictor.API.V2;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// The registry as the image recognition app service (ImageTaggerPluginManager) and the source checks
/// (<see cref="IImageTagPredictorManager"/>) use it: the models, a model's tagger, the default model's.
/// </summary>
internal partial class ImageRecognitionPredictorRegistry : IImageTagPredictorManager
{
    public IEnumerable<ImagePredictorInfo> GetDefinitions()
    {
        return GetPredictors();
    }

    /// <summary>The predictor of the model <paramref name="type"/>; none when no provider has that model.</summary>
    public IImageTagPredictor? GetImageTagPredictor(string type)
    {
        return GetPredictor(type);
    }

    public IImageTagPredictor? Load(TagModel modelType)
    {
        return GetPredictor(modelType.Model);
    }

    /// <summary>The predictor of the default model (<see cref="ImageRecognitionConstants.DefaultModel"/>), else of the first model there is.</summary>
    public IImageTagPredictor? GetCurrentPredict()
    {
        return GetDefaultPredictor();
    }
}
