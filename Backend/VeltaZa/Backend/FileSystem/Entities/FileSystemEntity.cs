/*
 * Persists one file-system entry, either a file or a directory, by its FilePath under a required
 * BasePath. It keeps the content hash, length, type, creator and the creation and modification
 * times.
 */
using Priravio.Ddd.Domain;
using Priravio.Ddd.Domain.Auditing;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem.Entities;

/// <summary>
/// 这是一个主档保存一个文件/目录
/// </summary>
public class FileSystemEntity : Entity<long>, IMayHaveCreationAudited<long?>, IHasModificationTime
{
    /// <summary>
    /// 文件名只代表文件，以`/`结尾表示目录
    /// </summary>
    public required string FilePath { get; set; }
    /// <summary>
    /// 对于文件这是文件内容的HashCode SHA256，对于目录则为空
    /// </summary>
    public string? Sha256 { get; set; }
    /// <summary>
    /// Nullable like Sha256, so an entry may carry no size.
    /// </summary>
    public long? Length { get; set; }
    public FileSystemEntityType Type { get; set; }

    public long? CreatorUserId { get; set; }

    public DateTime CreationTime { get; set; }

    public DateTime LastModificationTime { get; set; }

    public required string BasePath { get; set; }

    public long Version { get; set; }

    /// <summary>
    /// Nullable link to an update record id; null means none is set.
    /// </summary>
    public long? RecordUpdateId { get; set; }
}
