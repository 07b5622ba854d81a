using VeltaZa.Backend.FileSystem;

/// <summary>
/// The indexing options of a source (what the first commit's gh_eval_aq2.cs calls GetIndexingOptions).
/// </summary>
internal static class gh_eval_aq2
{
    public static IndexingContext eval_b(FileSystemSource source) => source?.IndexingOptions;
}
