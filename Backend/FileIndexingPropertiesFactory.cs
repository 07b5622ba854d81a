using VeltaZa.Backend.FileSystem;

/// <summary>
/// Gives a file of a source its indexing properties (<c>FileIndexingProperties</c>).
/// </summary>
internal static class FileIndexingPropertiesFactory
{
    public static FileIndexingProperties Create(FileSystemSource source, EntityFileSystem item) => new FileIndexingProperties(source);
}
