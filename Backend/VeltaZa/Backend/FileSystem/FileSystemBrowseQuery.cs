using System.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// What the folder browse lists (<c>FileSystemBrowseQuery</c>): the folder (the drives when none), files and/or folders, a name pattern
/// (all when none) and whether subfolders are walked.
/// </summary>
internal class FileSystemBrowseQuery
{
    public string Directory { get; set; }

    public FileEntryType? FileSystemType { get; set; }

    public string SearchPattern { get; set; }

    public SearchOption? SearchOption { get; set; }
}
