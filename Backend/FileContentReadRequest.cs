using VeltaZa.Backend.FileSystem;

/// <summary>
/// What the content reader (<c>FileTextReader</c>) is asked to read again: a row of tz_FileSystem and its index entry.
/// </summary>
internal class FileContentReadRequest
{
    public FileContentReadRequest(EntityFileSystem item, IndexDocumentEntry? entry)
    {
        Item = item;
        Entry = entry;
    }

    public EntityFileSystem Item { get; }

    public IndexDocumentEntry? Entry { get; }

    /// <summary>The path the reader reads: the row's path.</summary>
    public static implicit operator string(FileContentReadRequest request) => request?.Item.Path;
}
