/// <summary>
/// The state of a folder job of the batch processors (<c>DirectoryBatchProcessorBase</c>): the folder whose rows of
/// tz_FileSystem are processed.
/// </summary>
internal class DirectoryJobState
{
    public DirectoryJobState(string directory)
    {
        Directory = directory;
    }

    public string Directory { get; }
}
