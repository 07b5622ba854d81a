/*
 * Collects the content-resolving switches for one source and derives capability checks from them.
 * The checks are layered: the semantic checks build on the image check, and the broadest checks OR
 * the narrower ones together. Each sub-options object may be null, and the property patterns then
 * count it as disabled.
 */
namespace VeltaZa.FileSystem.Contracts;

public sealed class FileResolveContentOptions
{
    public bool UseOcr { get; init; }

    public bool ExtractArchiveInnerFileName { get; init; }

    public bool ExtractArchiveInnerFileContent { get; init; }

    public ImageRecognitionResolveOptions ImageRecognition { get; init; }

    public FaceRecognitionResolveOptions FaceRecognition { get; init; }

    public FileSemanticResolveOptions FileSemantic { get; init; }

    /// <summary>
    /// The property pattern also yields false when ImageRecognition is null.
    /// </summary>
    public bool CanImageRecognition() => ImageRecognition is { Enabled: true };

    public bool CanFaceRecognition() => FaceRecognition is { Enabled: true };

    public bool CanAnyImageAnalysis() => CanImageRecognition() || CanFaceRecognition();

    /// <summary>
    /// Image recognition alone turns this on. For example, with FileSemantic null and
    /// ImageRecognition.Enabled true, the result is true.
    /// </summary>
    public bool CanFileNameSemantic() =>
        FileSemantic is { Enabled: true, Name: true } || CanImageRecognition();

    /// <summary>
    /// Needs both Enabled and Content; unlike the name check, image recognition does not count
    /// here.
    /// </summary>
    public bool CanFileContentSemantic() =>
        FileSemantic is { Enabled: true, Content: true };

    public bool CanAnyFileSemantic() => CanFileNameSemantic() || CanFileContentSemantic();
}
