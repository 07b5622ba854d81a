/*
 * Wraps an existing face predictor so a pool can hand it out; Reset and Dispose do nothing, so the
 * wrapped predictor is neither reset nor disposed here.
 */
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Provider.Onnx;

/// <summary>
/// Pool wrapper around the ONNX-backed face predictor.
/// </summary>
internal class PooledOnnxFacePredictor : IPooledPredictor<IFacePredictor>, IDisposable
{
    public PooledOnnxFacePredictor(IFacePredictor predictor)
    {
        Predictor = predictor;
    }

    public IFacePredictor Predictor { get; }

    public void Reset()
    {
    }

    public void Dispose()
    {
    }
}
