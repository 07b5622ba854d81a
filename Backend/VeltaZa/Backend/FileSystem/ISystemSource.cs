namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 完整的文件系统资料源
/// OneOrEmpty ,统一的方法返回集合
/// </summary>
public interface ISystemSource
{
    /// <summary>
    /// 外置仓库源
    /// </summary>
    IFileRepositorySelector Repositories();

    /// <summary>
    /// 数据系统资料源
    /// </summary>
    IFileRecordSelector Records(EntrySelectOption? option = null);
}
