namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// An ignore rule was added to the filter store (<c>FileSystemFilterState</c>): the NTFS index of each volume rebuilds after it.
/// </summary>
internal class FileSystemIgnoreAddedEvent
{
}
