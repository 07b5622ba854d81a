namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Tags predicted for an image.
/// </summary>
internal class ImageTagPredictionResult
{
    public ImageTagPredictionResult(IEnumerable<ImageTag> tags)
    {
        // Stores the sequence as passed; a lazy query re-runs on every enumeration.
        Tags = tags;
    }

    public IEnumerable<ImageTag> Tags { get; protected set; }
}
