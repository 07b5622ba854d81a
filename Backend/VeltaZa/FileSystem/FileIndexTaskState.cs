namespace VeltaZa.FileSystem;

/// <summary>
/// The saved progress of a source's indexing task (<see cref="IFileSystemSourceIndexer"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileIndexTaskState
{
}
