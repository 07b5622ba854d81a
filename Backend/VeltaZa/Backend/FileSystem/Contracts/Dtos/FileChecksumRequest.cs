namespace VeltaZa.Backend.FileSystem.Contracts.Dtos;

/// <summary>
/// 文件校验请求
/// </summary>
internal class FileChecksumRequest
{
    public FileChecksumRequest(string path)
    {
        Path = path;
    }

    public string Path { get; }
}
