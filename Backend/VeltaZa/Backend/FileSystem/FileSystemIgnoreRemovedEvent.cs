namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// An ignore rule was removed from the filter store (<c>FileSystemFilterState</c>): the NTFS index of each volume rebuilds after it.
/// </summary>
internal class FileSystemIgnoreRemovedEvent
{
}
