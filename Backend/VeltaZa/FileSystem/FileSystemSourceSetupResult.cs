namespace VeltaZa.FileSystem;

/// <summary>
/// The outcome of a source's setup or upgrade (<see cref="IFileSystemSourceSetupService"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileSystemSourceSetupResult
{
}
