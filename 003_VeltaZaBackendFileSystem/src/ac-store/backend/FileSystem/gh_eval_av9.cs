using VeltaZa.Backend.FileSystem;

/// <summary>
/// How a file of a source is indexed (<c>gh_eval_awa</c>): the source's id, index version and indexing options.
/// </summary>
internal class gh_eval_av9
{
    public gh_eval_av9(FileSystemSource source)
    {
        Source = source;
    }

    public FileSystemSource Source { get; }
}
