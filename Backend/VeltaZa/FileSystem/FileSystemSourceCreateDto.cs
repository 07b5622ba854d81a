namespace VeltaZa.FileSystem;

/// <summary>
/// The folder to add as a source (<see cref="IFileSystemSourceFactory"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileSystemSourceCreateDto
{
}
