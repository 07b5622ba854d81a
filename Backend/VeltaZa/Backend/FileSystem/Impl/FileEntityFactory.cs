using System.IO;

namespace VeltaZa.Backend.FileSystem.Impl;

internal static class FileEntityFactory
{
    /// <summary>The entity of a file or folder; its id is its full path, as the file index's.</summary>
    public static FileEntity Create(FileSystemInfo info, string sourceId, string parentId)
    {
        return new FileEntity
        {
            Id = info.FullName,
            Name = info.Name,
            Path = info.FullName,
            SourceId = sourceId,
            ParentId = parentId ?? System.IO.Path.GetDirectoryName(info.FullName),
            IsDirectory = info is DirectoryInfo,
            Size = info is FileInfo file ? file.Length : 0,
            LastWriteTimeUtc = info.LastWriteTimeUtc
        };
    }
}
