using System.Security.Cryptography;
using VeltaZa.Backend.FileSystem.Contracts.Dtos;

namespace VeltaZa.Backend.FileSystem.Checksum;

/// <summary>
/// 计算文件的 SHA-256 校验值
/// </summary>
internal class FileChecksumService
{
    private readonly FileChecksumCacheManager cacheManager;

    public FileChecksumService(FileChecksumCacheManager cacheManager)
    {
        this.cacheManager = cacheManager;
    }

    public async Task<FileChecksumResult> ComputeAsync(FileChecksumRequest request, OperationToken? cancellationToken)
    {
        var file = new FileInfo(request.Path);
        if (cacheManager.TryGet(file, out var cached))
        {
            return cached;
        }

        await using var stream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        var hash = await SHA256.HashDataAsync(stream, (cancellationToken ?? OperationToken.None).CancellationToken);
        var result = new FileChecksumResult(Convert.ToHexString(hash).ToLowerInvariant());
        cacheManager.Set(file, result);
        return result;
    }
}
