namespace VeltaZa.FileSystem.Contracts;

/// <summary>A batch of files prepared for the resolve providers.</summary>
internal interface IPreparedFileBatch<TData, TPath>
{
    int BatchIndex { get; }

    FileResolveBatchOptions Options { get; }

    IReadOnlyList<FileResolvePreparedResult<TData, TPath>> Files { get; }
}
