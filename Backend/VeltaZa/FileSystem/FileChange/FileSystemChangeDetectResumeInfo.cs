namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// A change detection (<see cref="IFileSystemChangeDetectTask"/>) to go on with after a restart.
/// </summary>
internal class FileSystemChangeDetectResumeInfo
{
    public IFileSystemChangeDetectTask Task { get; set; }
}
