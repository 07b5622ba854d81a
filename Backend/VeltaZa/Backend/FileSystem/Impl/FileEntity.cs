using System;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A file or folder as the index writes it.</summary>
internal class FileEntity
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Path { get; set; }

    public string SourceId { get; set; }

    public string ParentId { get; set; }

    public bool IsDirectory { get; set; }

    public long Size { get; set; }

    public DateTime LastWriteTimeUtc { get; set; }
}
