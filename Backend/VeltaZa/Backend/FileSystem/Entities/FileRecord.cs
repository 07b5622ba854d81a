/*
 * Persists one file record with its name, title, hash, length, type, creation, modification and
 * deletion times, and index state with raw index text. A record can point back to an earlier
 * record through LastState/LastStateId and to an owning FileRepository through RepositoryId. Both
 * links are nullable, so a record may stand alone.
 */
using Priravio.Ddd.Domain;
using Priravio.Ddd.Domain.Auditing;

using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem.Entities;

public class FileRecord : Entity<long>, IMayHaveCreationAudited<long>, IHasDeletionTime, IHasModificationTime
{
    public required string FileName { get; set; }
    public string? Title { get; set; }
    public string? Sha256 { get; set; }
    public long? Length { get; set; }

    public long? CreatorUserId { get; set; }

    public DateTime CreationTime { get; set; }

    public DateTime LastModificationTime { get; set; }

    public DateTime? DeletionTime { get; set; }

    public FileRecord? LastState { get; set; }
    public long? LastStateId { get; set; }

    public FileRepository? Repository { get; set; }
    public long? RepositoryId { get; set; }

    public bool DeletePermanently { get; set; }

    public FileRecordType Type { get; set; }

    public IndexState IndexState { get; set; }

    public string? IndexRaw { get; set; }

    /// <summary>
    /// 如果指向了已删除台账写的文件关联外置仓库
    /// </summary>
    public bool Associated { get; set; }

    /// <summary>
    /// A new record starts at version 0 unless the creator sets another value.
    /// </summary>
    public long Version { get; set; } = 0;
    public string? TempId { get; set; }
}
