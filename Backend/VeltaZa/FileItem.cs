using System;

namespace VeltaZa;

/// <summary>
/// A file or folder read from the disk, with its times and size (FileItem).
/// </summary>
internal class FileItem : IFileObject
{
    /// <summary>
    /// Gets or sets the id of the item's entry, or null when it has none.
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the id of the source whose entry the item is, or null.
    /// </summary>
    public string SourceId { get; set; }

    public string Name { get; set; }

    public string Extension { get; set; }

    public string Directory { get; set; }

    public FileEntryType FileType { get; set; }

    public long Size { get; set; }

    public DateTime CreatedAtUtc { get; set; }

    public DateTime LastWriteAtUtc { get; set; }

    public DateTime LastAccessAtUtc { get; set; }

    public DateTime SetupAtUtc { get; set; }

    public int Version { get; set; }

    public int RowVersion { get; set; }

    public string Path => string.IsNullOrEmpty(Directory) ? Name : System.IO.Path.Combine(Directory, Name);

    string IPathEntry.Path { get => Path; set { Directory = System.IO.Path.GetDirectoryName(value); Name = System.IO.Path.GetFileName(value); } }
}
