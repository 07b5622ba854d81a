namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// What <see cref="IFileSystemChangeDetectRunner"/> scans: one source's folder.
/// </summary>
internal class FileSystemChangeDetectOptions
{
    public string SourceId { get; set; }

    public string Directory { get; set; }
}
