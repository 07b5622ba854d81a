namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// A face (tz_AI_Face): one person's face as seen in one or more observations, with the name of its person if known.
/// </summary>
public class FaceDto
{
    public string Id { get; set; } = string.Empty;

    public string? DisplayName { get; set; }

    public string? PeopleId { get; set; }

    public string? RepresentativeObservationId { get; set; }

    public int ObservationCount { get; set; }
}
