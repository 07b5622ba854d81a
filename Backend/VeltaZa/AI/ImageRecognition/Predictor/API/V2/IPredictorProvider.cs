/*
 * Provider of image tag predictors configured by ImageRecognitionPredictorOptions, which also
 * reports each model name with its tag lines.
 */
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public interface IImagePredictorProvider :
    IPredictorProvider<IImagePredictorProvider, IImageTagPredictor, ImageRecognitionPredictorOptions>,
    IPredictorProvider<IImageTagPredictor>
{
    IEnumerable<KeyValuePair<ModelName, IList<TagLine>>> GetTagLines();
}
