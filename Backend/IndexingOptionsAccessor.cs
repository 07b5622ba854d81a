using VeltaZa.Backend.FileSystem;

/// <summary>
/// The indexing options of a source (what the first commit's IndexingOptionsAccessor.cs calls GetIndexingOptions).
/// </summary>
internal static class IndexingOptionsAccessor
{
    public static IndexingContext GetIndexingOptions(FileSystemSource source) => source?.IndexingOptions;
}
