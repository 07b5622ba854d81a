namespace VeltaZa.FileSystem.FileChange;

/// <summary>
/// A change handed to the (obsolete) <see cref="IFileSystemChangeHandler"/>: the change and when it was handed on.
/// </summary>
internal class FileSystemChangeEvent
{
    public FileSystemChangeEvent(VeltaZa.Backend.FileSystem.FileSystemChange change)
    {
        Change = change;
    }

    public VeltaZa.Backend.FileSystem.FileSystemChange Change { get; }
}
