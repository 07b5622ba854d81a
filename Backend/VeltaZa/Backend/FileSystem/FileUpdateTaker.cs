using VeltaZa.Backend.FileSystem.Enum;

namespace VeltaZa.Backend.FileSystem;
/// <summary>
/// 表示文件基础记录
/// </summary>
public class RecordNode
{
    /// <summary>
    /// 当前数据库中的ID，新建或需要链接时可以为null
    /// </summary>
    public long? Id { get; set; }
    /// <summary>
    /// 文件名或目录名
    /// </summary>
    public required string FileName { get; set; }
    /// <summary>
    /// 哈希
    /// </summary>
    public string? Sha256 { get; set; }
    /// <summary>
    /// 长度
    /// </summary>
    public long? Length { get; set; }
    /// <summary>
    /// 当前版本
    /// </summary>
    public long Version { get; set; }

    /// <summary>
    /// 是否受更新保护
    /// </summary>
    public bool Protected { get; set; }
}

/// <summary>
/// Carries no Id or Version, so it describes a record that is not yet stored.
/// </summary>
public record InsertRecordRequest(string FileName, string? Title, string? Sha256, long? Length, bool DeletePermanently, FileRecordType Type);

/// <summary>
/// Type and DeletePermanently are absent, so an update request cannot change them.
/// </summary>
public record UpdateRecordRequest(long Id, string FileName, string? Title, string? Sha256, long? Length);
/// <summary>
/// 附加更新操作参数
/// <remarks>
/// <see cref="UpdateOverwrite"/>未设置时认为<see cref="UpdateOverwrite.Overwrite"/>
/// </remarks>
/// </summary>
public class UpdateOption
{
    public UpdateOverwrite? Overwrite { get; set; }

}

public static class UpdateParameters
{
    /// <summary>
    /// Its Overwrite is null and therefore means Overwrite. The instance is shared, so never set
    /// its properties.
    /// </summary>
    public static readonly UpdateOption Default = new();
}
/// <summary>
/// 附加检索条件
/// <remarks>
/// <see cref="RepositoryId"/>为<see langword="null"/>或不设置时不影响检索
/// 如果隔离检索时，不能有额外文件系统路径匹配
/// </remarks>
/// </summary>
public class EntrySelectOption
{
    public EntrySelectMode? Mode { get; set; }
    public long? RepositoryId { get; set; }
}
