using System.Reflection;

namespace VeltaZa.AI.FaceRecognition.Predictor.API;

/// <summary>
/// Face prediction result.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class FacePredictResult : IDisposable
{
    /// <summary>
    /// Detected faces (disposed with the result when the list is disposable).
    /// </summary>
    public required IReadOnlyList<DetectedFace> Faces { get; init; }

    /// <summary>
    /// Model name used for prediction.
    /// </summary>
    public string? ModelName { get; init; }

    /// <summary>
    /// Only the face list is released, and only when its runtime type implements IDisposable; an
    /// array or List&lt;T&gt; is left untouched. DetectedFace holds nothing to release.
    /// </summary>
    public void Dispose()
    {
        // The pattern test is false for null, so a null list is skipped instead of throwing.
        if (Faces is IDisposable disposable)
            disposable.Dispose();
    }
}

/// <summary>
/// Detected face information.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class DetectedFace
{
    /// <summary>
    /// Bounding box in image coordinates.
    /// </summary>
    public required FaceBoundingBox BoundingBox { get; init; }

    /// <summary>
    /// Facial landmarks.
    /// </summary>
    public required FaceLandmark[] Landmarks { get; init; }

    /// <summary>
    /// Detection confidence score.
    /// </summary>
    public float DetectionScore { get; init; }

    /// <summary>
    /// Face embedding vector for recognition.
    /// </summary>
    public float[]? Embedding { get; init; }

    /// <summary>
    /// Quality score for the face.
    /// </summary>
    public float? QualityScore { get; init; }

    /// <summary>
    /// Estimated age (if available).
    /// </summary>
    public int? Age { get; init; }

    /// <summary>
    /// Estimated gender (if available).
    /// </summary>
    public string? Gender { get; init; }
}

/// <summary>
/// Face bounding box.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class FaceBoundingBox
{
    public float X { get; init; }
    public float Y { get; init; }
    public float Width { get; init; }
    public float Height { get; init; }
}

/// <summary>
/// Face landmark point.
/// </summary>
[Obfuscation(Exclude = true, ApplyToMembers = true)]
public class FaceLandmark
{
    public float X { get; init; }
    public float Y { get; init; }
}
