namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// The services of the file systems the sources are on.
/// </summary>
internal interface IFileSystemServiceRegistry
{
}
