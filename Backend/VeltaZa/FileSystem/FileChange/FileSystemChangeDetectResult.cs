using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// The outcome of one change detection run of <see cref="IFileSystemChangeDetectRunner"/>.
/// </summary>
internal class FileSystemChangeDetectResult
{
    public FileSystemChangeDetectStatus Status { get; set; }

    public int ChangeCount { get; set; }
}
