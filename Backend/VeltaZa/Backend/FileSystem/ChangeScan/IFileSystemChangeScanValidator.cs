namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>Whether the change scan of a source's folder may start (<see cref="FileSystemChangeScanValidator"/>); throws when not.</summary>
internal interface IFileSystemChangeScanValidator
{
    void Validate(FileSystemChangeSource source, string directory);
}
