/*
 * Contract for tagging an image from a path or a stream, sync or async, under a general threshold,
 * and for listing the predictor's tag lines.
 */
namespace VeltaZa.AI.ImageRecognition.Predictor.API.V2;

public interface IImageTagPredictor : IDisposable
{
    void Init();

    ImagePredictResult Predict(string imagePath, float generalThresh);

    ImagePredictResult Predict(Stream stream, float generalThresh);

    Task<ImagePredictResult> PredictAsync(string imagePath, float generalThresh);

    Task<ImagePredictResult> PredictAsync(Stream stream, float generalThresh);

    IList<TagLine> GetTagLines();
}
