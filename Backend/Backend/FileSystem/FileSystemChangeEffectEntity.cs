/*
 * Holds one persisted effect of a file system change: which change it belongs to, the file and
 * entry type it touched, the file version at the time, and the old and new paths. The change id
 * ties each effect back to its change, and file id is read through the attached file rather than
 * stored separately. Retry count and status are kept on the record so that processing can track
 * each effect on its own.
 */
using System.Diagnostics;

namespace Backend.FileSystem;

/// <summary>
/// 文件系统实体变更记录
/// </summary>
[PersistentEntity]
[DebuggerDisplay("Id={Id}, Path = {Path}, NewPath = {NewPath}, ChangeId={ChangeId}, FileId={FileId}, FileVersion={FileVersion}")]
internal class FileSystemChangeEffectEntity
{
    public override string ToString()
    {
        return $"Id = {Id}, Path = {Path}, NewPath = {NewPath}, ChangeId={ChangeId}, FileId={FileId}, FileVersion={FileVersion}, Path={Path}";
    }

    /// <summary>
    /// Leaves every field at its default, with no file attached and a change id of zero, so the
    /// rule the other constructor enforces is not checked here.
    /// </summary>
    public FileSystemChangeEffectEntity()
    {
    }

    /// <summary>
    /// Retry count and status are not parameters, so a new effect starts with zero retries and the
    /// default status; a new path is only passed for moves and renames.
    /// </summary>
    public FileSystemChangeEffectEntity(long id,
                                        long changeId,
                                        FileEntity? file,
                                        FileSystemEntryType fileType,
                                        int fileVersion,
                                        string path,
                                        string? newPath = null)
    {
        // An effect must belong to a real change, so a change id of zero fails the assertion.
        Priravio.Diagnostics.Assertion.Assert(changeId != 0, null, "changeId != 0", ".ctor", "O:\\code\\veltaza\\backend\\src\\Project\\Study.Backend.FileSystem\\FileSystem\\FileChange\\FileSystemChangeEffectEntity.cs", 24);

        this.Id = id;
        this.ChangeId = changeId;
        this.File = file;
        this.FileType = fileType;
        this.FileVersion = fileVersion;
        this.Path = path;
        this.NewPath = newPath;
    }

    /// <summary>
    /// Id
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// 变更ID
    /// </summary>
    public long ChangeId { get; set; }
    /// <summary>
    /// 文件
    /// </summary>
    public FileEntity? File { get; set; }

    /// <summary>
    /// 文件ID
    /// </summary>
    public string? FileId => this.File?.Id;

    /// <summary>
    /// 文件类型
    /// </summary>
    public FileSystemEntryType FileType { get; set; }

    /// <summary>
    /// 文件变更发生的文件版本
    /// </summary>
    public int FileVersion { get; set; }

    /// <summary>
    /// 重试数
    /// </summary>
    public int RetryCount { get; set; }

    /// <summary>
    /// 文件路径
    /// </summary>
    public string? Path { get; set; }

    /// <summary>
    /// 新文件路径, 仅在移动和重命名时有效
    /// </summary>
    public string? NewPath { get; set; }

    /// <summary>
    /// 变更状态
    /// </summary>
    public FileChangeEffectStatus Status { get; set; }
}
