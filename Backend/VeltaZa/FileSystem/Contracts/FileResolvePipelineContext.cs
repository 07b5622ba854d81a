/*
 * Defines the file-resolving pipeline contracts. Each handler gets an indexed file item, a context
 * holding the source and its content options, and an incoming artifact, and returns an artifact.
 */
namespace VeltaZa.FileSystem.Contracts;

public sealed class FileResolvePipelineContext
{
    public required FileSystemSourceDescriptor Source { get; init; }

    public required FileResolveContentOptions ContentResolveOptions { get; init; }

    /// <summary>
    /// This is the only settable member of the context, so it can hold state that changes between
    /// handlers.
    /// </summary>
    public object CustomState { get; set; }
}

public interface IFileResolveHandler
{
    ValueTask<FileResolveArtifact> Resolve<T>(
        T model,
        FileResolvePipelineContext context,
        FileResolveArtifact artifact) where T : class, IIndexedFileItem;
}

public sealed class FileResolveArtifact : IHasContent, IHasMetadata
{
    public string Content { get; init; }

    /// <summary>
    /// Metadata must be set on construction, while Content may stay null.
    /// </summary>
    public required FileResolveMetadata Metadata { get; init; }
}
