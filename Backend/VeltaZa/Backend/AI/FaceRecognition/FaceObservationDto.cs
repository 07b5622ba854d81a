namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// A face seen in a file (tz_AI_FaceObservation). <see cref="Id" /> is the visual subject to search by: the face it
/// belongs to, else the observation itself.
/// </summary>
public class FaceObservationDto
{
    public string Id { get; set; } = string.Empty;

    public string ObservationId { get; set; } = string.Empty;

    public string? FaceId { get; set; }

    public string? DisplayName { get; set; }

    public int ObservationIndex { get; set; }

    public float DetectionScore { get; set; }

    public float? QualityScore { get; set; }

    public float BoxX { get; set; }

    public float BoxY { get; set; }

    public float BoxWidth { get; set; }

    public float BoxHeight { get; set; }
}
