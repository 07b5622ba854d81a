namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 外置仓库
/// <remarks>
/// 由于路径标记以<c>/</c>开始，因此当前外置仓库相关的路径标记均以<c>./</c>开始
/// </remarks>
/// </summary>
public interface IRepositorySource
{
    /// <summary>
    /// 枚举路径标记相应的文件路径条目
    /// </summary>
    /// <returns></returns>
    IFileRecordSelector Records(string? filter = null);
}
