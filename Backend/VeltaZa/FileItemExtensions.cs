using System.IO;

namespace VeltaZa;

/// <summary>
/// Reads files and folders into file items and gives their id and path (FileItemExtensions).
/// </summary>
internal static class FileItemExtensions
{
    /// <summary>
    /// The file item of a file or folder on the disk, with the id and source of its entry.
    /// </summary>
    public static FileItem FromFileSystemInfo(FileSystemInfo info, string id, string sourceId)
    {
        return new FileItem
        {
            Id = id,
            SourceId = sourceId,
            Name = info.Name,
            Extension = info is FileInfo ? info.Extension : null,
            Directory = System.IO.Path.GetDirectoryName(info.FullName),
            FileType = info is DirectoryInfo ? FileEntryType.Directory : FileEntryType.File,
            Size = info is FileInfo file ? file.Length : 0,
            CreatedAtUtc = info.CreationTimeUtc,
            LastWriteAtUtc = info.LastWriteTimeUtc,
            LastAccessAtUtc = info.LastAccessTimeUtc
        };
    }

    /// <summary>
    /// The id of the item's entry, or null when it has none.
    /// </summary>
    public static string b<T>(T item) where T : IFileSystemEntry
    {
        return (item as IFileObject)?.Id;
    }

    /// <summary>
    /// The full path of the item: its folder and name.
    /// </summary>
    public static string GetFullPath<T>(T item) where T : IFileSystemEntry
    {
        if (item is IPathEntry withPath && !string.IsNullOrEmpty(withPath.Path))
        {
            return withPath.Path;
        }

        return string.IsNullOrEmpty(item.Directory) ? item.Name : System.IO.Path.Combine(item.Directory, item.Name);
    }
}
