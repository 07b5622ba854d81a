using VeltaZa.Backend.FileSystem;

/// <summary>
/// How a file of a source is indexed (<c>FileIndexingPropertiesFactory</c>): the source's id, index version and indexing options.
/// </summary>
internal class FileIndexingProperties
{
    public FileIndexingProperties(FileSystemSource source)
    {
        Source = source;
    }

    public FileSystemSource Source { get; }
}
