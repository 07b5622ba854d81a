using System.Reflection;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Face predictor instance.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public interface IFacePredictor : IDisposable
{
    /// <summary>
    /// Initialize the predictor. Call this before using the predictor.
    /// </summary>
    void Init();
    
    /// <summary>
    /// Predict faces in an image.
    /// </summary>
    FacePredictResult Predict(string imagePath);

    /// <summary>
    /// Predict faces in an image from stream.
    /// </summary>
    FacePredictResult Predict(Stream stream);

    /// <summary>
    /// Async predict faces in an image.
    /// </summary>
    Task<FacePredictResult> PredictAsync(string imagePath);

    /// <summary>
    /// Async predict faces in an image from stream.
    /// </summary>
    Task<FacePredictResult> PredictAsync(Stream stream);
}
