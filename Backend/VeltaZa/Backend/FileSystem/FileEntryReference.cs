namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A file named by its id, with its row of tz_FileSystem when it is loaded (<c>FileEntryReference</c>).
/// </summary>
internal class FileEntryReference
{
    public string FileId { get; set; }

    public EntityFileSystem File { get; set; }
}
