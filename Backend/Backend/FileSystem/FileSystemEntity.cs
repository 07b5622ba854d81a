/*
 * Describes one file or directory entry, built in several ways: from a live file system info
 * object, by copying another entry under a new status, or by parsing a bare path. Each constructor
 * fills a different subset of fields; the ones it skips keep their defaults, such as zero version
 * and size and minimum dates.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Backend.FileSystem;

[EntityModel]
[MapsTo(typeof(FileEntity))]
[DebuggerDisplay("Id={Id},Name={Name},Directory={Directory},Version={Version}")]
internal class FileSystemEntity : IFileSystemInfo, IFileSourceInfo, IEntityInfo, IHasPath, IHasCreationTime, IFileStats, IFileNameInfo, IFileStatusInfo
{
    [Obsolete]
    public FileSystemEntity()
    {
    }

    /// <summary>
    /// Builds a placeholder entry with the id "fake", parsing name, directory and extension from
    /// the path.
    /// </summary>
    public static IFileSystemInfo CreateFake(string path, FileSystemEntryType value = FileSystemEntryType.File)
    {
        return new FileSystemEntity(value, "fake", path);
    }

    public FileSystemEntity(FileSystemInfo info, string? id = null, string? sourceId = null)
    {
        this.Id = id;
        this.SourceId = sourceId;

        FileInfo? fileInfo = info as FileInfo;
        // Anything that is not a file info, such as a directory info, is treated as a directory.
        FileSystemEntryType fileType = (fileInfo is null) ? FileSystemEntryType.Directory : FileSystemEntryType.File;

        this.Name = info.Name;
        this.Directory = PathHelper.GetDirectory(info.FullName, info.Name);
        this.Path = info.FullName;
        this.SetupAtUtc = DateTime.UtcNow;

        // An empty extension is stored as null here, while the path-based constructors keep the
        // empty string that the path parser returns.
        this.Extension = (string.IsNullOrEmpty(info.Extension)) ? null : info.Extension;
        this.CreatedAtUtc = info.CreationTimeUtc;
        this.LastWriteAtUtc = info.LastWriteTimeUtc;
        this.LastAccessAtUtc = info.LastAccessTimeUtc;
        this.FileType = fileType;
        // The null-forgiving read is sound because the type is File only when the cast to file
        // info succeeded; directories get size zero.
        this.Size = (fileType == FileSystemEntryType.File) ? fileInfo!.Length : 0;
    }

    /// <summary>
    /// Copies identity, versions, path parts, times and size from the source but takes the status
    /// from the caller; the source id is not copied and stays null.
    /// </summary>
    public FileSystemEntity(IFileSystemInfo info, FileSystemEntryStatus status)
    {
        this.Id = info.Id;
        this.Version = info.Version;
        this.RowVersion = info.RowVersion;
        this.Status = status;
        this.Path = info.Path;
        this.Directory = info.Directory;
        this.Name = info.Name;
        this.Extension = info.Extension;
        this.FileType = info.FileType;
        this.CreatedAtUtc = info.CreatedAtUtc;
        this.LastAccessAtUtc = info.LastAccessAtUtc;
        this.LastWriteAtUtc = info.LastWriteAtUtc;
        this.SetupAtUtc = info.SetupAtUtc;
        this.Size = info.Size;
    }

    /// <summary>
    /// For "/data/a.txt" this gives name "a.txt", directory "/data" and extension ".txt"; times,
    /// size and versions are left at their defaults.
    /// </summary>
    public FileSystemEntity(FileSystemEntryType type, string id, string path)
    {
        string? name2 = System.IO.Path.GetFileName(path);
        string? directoryName = System.IO.Path.GetDirectoryName(path);
        string? value = System.IO.Path.GetExtension(path);

        this.Id = id;
        this.FileType = type;
        this.Name = name2;
        this.Path = path;
        this.Directory = directoryName;
        this.Extension = value;
    }

    /// <summary>
    /// Name and directory are taken exactly as given, and only the extension is parsed from the
    /// path, so they can disagree with the path if the caller passes mismatched values.
    /// </summary>
    public FileSystemEntity(FileSystemEntryType type, string id, string name, string directory, string path)
    {
        this.FileType = type;

        string? extension = System.IO.Path.GetExtension(path);
        this.Extension = extension;

        this.Id = id;
        this.Name = name;
        this.Directory = directory;
        this.Path = path;
    }

    public string? Id { get; set; }

    public string? SourceId { get; set; }

    public int Version { get; set; }

    public int RowVersion { get; set; }

    public FileSystemEntryStatus Status { get; set; }

    public string? Path { get; set; }

    public string? Directory { get; set; }

    public string? Name { get; set; }

    public string? Extension { get; set; }

    public FileSystemEntryType FileType { get; set; }

    public DateTime CreatedAtUtc { get; set; }

    public DateTime LastAccessAtUtc { get; set; }

    public DateTime LastWriteAtUtc { get; set; }

    public DateTime SetupAtUtc { get; set; }

    public long Size { get; set; }
}
