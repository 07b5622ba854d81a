namespace VeltaZa.FileSystem;

/// <summary>
/// The outcome of indexing a source's files (<see cref="IFileSystemSourceIndexer"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileIndexResult
{
}
