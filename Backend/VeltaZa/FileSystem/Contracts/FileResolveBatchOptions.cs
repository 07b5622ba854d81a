namespace VeltaZa.FileSystem.Contracts;

/// <summary>How a batch of files is resolved.</summary>
internal sealed class FileResolveBatchOptions
{
    public int MaxDegreeOfParallelism { get; init; } = 1;
}
