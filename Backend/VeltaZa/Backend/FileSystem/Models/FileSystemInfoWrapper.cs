namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// A file found by a search, as <see cref="SearchFileResult"/> lists it.
/// </summary>
internal class FileSystemInfoWrapper
{
}
