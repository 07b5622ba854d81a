namespace VeltaZa.FileSystem.Contracts;

/// <summary>The files of a batch after a resolve provider ran over them.</summary>
internal sealed class FileResolveBatchResult<TData, TPath>
{
    public FileResolveBatchResult(IReadOnlyList<FileResolvePreparedResult<TData, TPath>> files)
    {
        Files = files;
    }

    public IReadOnlyList<FileResolvePreparedResult<TData, TPath>> Files { get; }
}
