namespace VeltaZa.FileSystem;

/// <summary>
/// The task a source's setup, upgrade or removal runs in (<see cref="IFileSystemSourceSetupService"/>). Nothing in the program implements that contract: the type has no member its callers use.
/// </summary>
internal class FileSystemSourceSetupContext
{
}
