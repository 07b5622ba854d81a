namespace VeltaZa.FileSystem.Contracts;

/// <summary>A file of a source as the index writes it, handed to the resolve providers.</summary>
internal sealed class IndexedFile : IFileEntry
{
    public string Id { get; set; }

    public string Name { get; set; }

    public string Directory { get; set; }

    public string Extension { get; set; }

    public string Path { get; set; }

    public FileEntryType FileType { get; set; } = FileEntryType.File;

    public long Size { get; set; }

    public DateTime LastWriteAtUtc { get; set; }

    public DateTime LastAccessAtUtc { get; set; }
}
