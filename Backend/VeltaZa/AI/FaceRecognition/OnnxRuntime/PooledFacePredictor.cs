using Microsoft.ML.OnnxRuntime;
using Microsoft.ML.OnnxRuntime.Tensors;
using VeltaZa.AI.FaceRecognition.Predictor.API;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.OnnxRuntime;

/// <summary>Hands out a single face predictor to pooled callers; resetting and disposing leave it untouched.</summary>
internal class PooledFacePredictor(IFacePredictor predictor)
    : IPooledPredictor<IFacePredictor>, IDisposable
{
    public IFacePredictor Predictor { get; } = predictor;
    public void Reset() { }
    /// <summary>
    /// Disposing the wrapper leaves the shared predictor alive, so its lifetime stays with whoever
    /// created it.
    /// </summary>
    public void Dispose() { }
}
