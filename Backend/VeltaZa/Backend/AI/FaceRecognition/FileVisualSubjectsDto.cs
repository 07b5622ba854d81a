namespace VeltaZa.Backend.AI.FaceRecognition;

/// <summary>
/// The visual subjects found in one file: its faces.
/// </summary>
public class FileVisualSubjectsDto
{
    public string FileId { get; set; } = string.Empty;

    public FaceObservationDto[] Faces { get; set; } = [];
}
