namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// The options the image recognition predictors of a source run with.
/// </summary>
internal interface IImageRecognitionPredictorOptionsProvider
{
}
