using System.Collections.Immutable;

using VeltaZa.Common.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 提供了读取文件系统信息的能力
/// </summary>
public interface IFileRecordSource : IIndex
{
    /// <summary>
    /// 获取文件或目录是否已在文件记录中存在
    /// </summary>
    /// <returns></returns>
    IDestination ToDestination();

    /// <summary>
    /// 枚举查找到的匹配项并转时为目标项
    /// </summary>
    /// <returns>过滤掉未登记文件和目录的目标项集合</returns>
    new ImmutableArray<IFileRecord> Records();

    /// <summary>
    /// 获取时如果文件或目录不存在将抛出异常
    /// </summary>
    /// <returns></returns>
    /// <exception cref="FileNotFoundException"></exception>
    IDestination GetDestination();
}
