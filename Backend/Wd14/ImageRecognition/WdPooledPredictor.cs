using VeltaZa.AI.ImageRecognition.Predictor.API.V2;
using VeltaZa.AI.Predictor.API;

namespace Wd14.ImageRecognition;

/// <summary>
/// A WD14 predictor handed out by a predictor pool. Its ONNX session keeps no state between runs, so a reset has nothing to do.
/// </summary>
internal class WdPooledPredictor : IPooledPredictor<IImageTagPredictor>
{
    public WdPooledPredictor(WdPredictor predictor)
    {
        Predictor = predictor;
    }

    public IImageTagPredictor Predictor { get; }

    public void Reset()
    {
    }
}
