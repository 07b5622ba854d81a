namespace VeltaZa.FileSystem.Contracts;

/// <summary>Files handed to the resolve providers together.</summary>
internal sealed class FileResolveBatch<TData, TPath> : IPreparedFileBatch<TData, TPath>
{
    public FileResolveBatch(IReadOnlyList<FileResolvePreparedResult<TData, TPath>> files, int batchIndex = 0)
    {
        Files = files;
        BatchIndex = batchIndex;
    }

    public int BatchIndex { get; }

    public FileResolveBatchOptions Options { get; init; } = new();

    public IReadOnlyList<FileResolvePreparedResult<TData, TPath>> Files { get; }
}
