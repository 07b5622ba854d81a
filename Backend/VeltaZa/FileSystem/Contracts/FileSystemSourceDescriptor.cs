/*
 * Describes one indexed source: its id, root directory, analysis level and content options. The
 * extension methods turn those options into named capabilities. Each of them reads
 * ContentResolveOptions, which must be given at construction.
 */
namespace VeltaZa.FileSystem.Contracts;

public sealed class FileSystemSourceDescriptor
{
    public required string Id { get; init; }

    public required string Directory { get; init; }

    /// <summary>
    /// Not required, so it keeps its type's default value unless set.
    /// </summary>
    public TZ_SecurityAnalzLevel AnalyzeLevel { get; init; }

    public required FileResolveContentOptions ContentResolveOptions { get; init; }
}

public static class FileSystemSourceDescriptorCapabilityExtensions
{
    /// <summary>
    /// Returns the same result as SupportsTagProjection, since both call CanImageRecognition.
    /// </summary>
    public static bool SupportsImageRecognition(this FileSystemSourceDescriptor source)
        => source.ContentResolveOptions.CanImageRecognition();

    public static bool SupportsFaceRecognition(this FileSystemSourceDescriptor source)
        => source.ContentResolveOptions.CanFaceRecognition();

    /// <summary>
    /// Image tags currently require image recognition.
    /// </summary>
    public static bool SupportsTagProjection(this FileSystemSourceDescriptor source)
        => source.ContentResolveOptions.CanImageRecognition();

    /// <summary>
    /// Also true when only image recognition is on, because CanAnyFileSemantic includes
    /// CanFileNameSemantic.
    /// </summary>
    public static bool SupportsTextSpanEmbedding(this FileSystemSourceDescriptor source)
        => source.ContentResolveOptions.CanAnyFileSemantic();
}
