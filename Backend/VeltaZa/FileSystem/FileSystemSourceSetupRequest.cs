namespace VeltaZa.FileSystem;

/// <summary>
/// A source's setup to run (<see cref="IFileSystemSourceSetupService.Setup"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileSystemSourceSetupRequest
{
}
