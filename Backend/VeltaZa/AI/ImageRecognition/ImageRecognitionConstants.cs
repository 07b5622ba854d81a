namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Shared names and defaults of the image-recognition tagging feature.
/// </summary>
internal class ImageRecognitionConstants
{
    public const string ResourceName = "ImageRecognition";
    public const string TaskName = "ImageRecognition";
    public const float DefaultThreshold = 0.2f;
    public const string DefaultModelName = "wd-convnext-tagger-v3";

    /// <summary>
    /// Built from DefaultModelName, so changing that constant also changes which model this default
    /// reference names.
    /// </summary>
    internal static PredictorModelReference DefaultModel =
        new PredictorModelReference("Wd14.ImageRecognition.Predictor", DefaultModelName);
}
