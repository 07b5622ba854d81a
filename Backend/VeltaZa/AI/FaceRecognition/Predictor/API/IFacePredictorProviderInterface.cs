using System.Reflection;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Face predictor provider: creates the face predictors of its models.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public interface IFacePredictorProvider :
    IPredictorProvider<IFacePredictorProvider, IFacePredictor, FaceRecognitionPredictorOptions>,
    IPredictorProvider<IFacePredictor>
{
}
