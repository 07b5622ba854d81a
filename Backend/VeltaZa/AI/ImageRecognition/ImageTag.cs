namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// One tag predicted for an image and its confidence (ImageTagPredictionResult; made from a predictor's tag and ratio).
/// </summary>
internal class ImageTag
{
    public ImageTag(string tag, float ratio)
    {
        Tag = tag;
        Ratio = ratio;
    }

    public string Tag { get; }

    public float Ratio { get; }
}
