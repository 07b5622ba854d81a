namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The indexed record of a file that a change refers to (a modification or deletion of an indexed file).
/// </summary>
internal interface IFileSystemIndexData
{
    string Path { get; }
}
