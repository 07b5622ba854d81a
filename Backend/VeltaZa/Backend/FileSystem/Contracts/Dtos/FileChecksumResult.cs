namespace VeltaZa.Backend.FileSystem.Contracts.Dtos;

/// <summary>
/// 文件校验结果
/// </summary>
internal class FileChecksumResult
{
    public FileChecksumResult(string desiredHash)
    {
        DesiredHash = desiredHash;
    }

    public FileChecksumResult(Exception error)
    {
        Error = error;
    }

    public string? DesiredHash { get; }

    public Exception? Error { get; }
}
