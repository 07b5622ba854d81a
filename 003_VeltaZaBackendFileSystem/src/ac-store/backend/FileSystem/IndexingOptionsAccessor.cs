using VeltaZa.Backend.FileSystem;

/// <summary>
/// The indexing options of a source (what the first commit's IndexingOptionsAccessor.cs calls GetIndexingOptions).
/// </summary>
internal static class IndexingOptionsAccessor
{
    public static IndexingContext eval_b(FileSystemSource source) => source?.IndexingOptions;
}
