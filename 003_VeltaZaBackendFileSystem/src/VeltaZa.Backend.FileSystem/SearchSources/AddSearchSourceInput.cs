namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The folder to add as a search source, and how its files are read.
/// </summary>
public class AddSearchSourceInput
{
    public string Path { get; set; }

    /// <summary>
    /// How the source's files are read, e.g. its images tagged (ImageRecognition: Enabled, Threshold, ModelTypes), its pictures'
    /// faces found (FaceRecognition: Enabled, DetectionThreshold, ModelTypes).
    /// </summary>
    [System.Text.Json.Serialization.JsonInclude]
    internal DocumentConfiguration ContentResolveOptions { get; set; }
}
