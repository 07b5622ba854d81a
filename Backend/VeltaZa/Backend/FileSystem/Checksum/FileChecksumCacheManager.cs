using System.Collections.Concurrent;
using VeltaZa.Backend.FileSystem.Contracts.Dtos;

namespace VeltaZa.Backend.FileSystem.Checksum;

/// <summary>
/// 文件校验值缓存（按路径、大小与修改时间）
/// </summary>
internal class FileChecksumCacheManager
{
    private readonly ConcurrentDictionary<(string Path, long Length, DateTime LastWriteTimeUtc), FileChecksumResult> cache = new();

    public bool TryGet(FileInfo file, out FileChecksumResult result)
    {
        return cache.TryGetValue((file.FullName, file.Length, file.LastWriteTimeUtc), out result);
    }

    public void Set(FileInfo file, FileChecksumResult result)
    {
        cache[(file.FullName, file.Length, file.LastWriteTimeUtc)] = result;
    }
}
