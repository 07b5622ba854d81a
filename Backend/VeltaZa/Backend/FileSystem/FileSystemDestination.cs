using System.Collections.Immutable;

using VeltaZa.Common.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 表示文件系统上的文件/文件夹的操作目的地
/// <remarks>
/// 关于更新操作，使用哪种目的地并非决定了文件记录是否真的更新或是否覆盖文件系统中的文件，
/// 而是取决于目的地选择器挑选出的文件记录为更新状态。请在执行更新操作前，在台账系统中创建记录。
/// </remarks>
/// <seealso cref="IStorageDestination"/>
/// <seealso cref="IRecordDestination"/>
/// </summary>
/// <remarks>
/// 常见的目的地用法如下：
/// <code>
/// var destination = Destinations.Open("/files/dest.txt", DestinationOpenMode.Overwrite);
/// // 或
/// await using var destination = Destinations.Open("/files/dest.txt", DestinationOpenMode.OpenOrCreate);
/// // 创建文件
/// await destination.CreateAsync();
/// // 获取文件内容
/// Stream stream = await destination.GetContentAsync();
/// // 删除文件
/// await destination.DeleteAsync();
/// </code>
/// </remarks>
public interface IDestination : IEntryDestination
{
    /// <summary>
    /// 文件基础记录，不会更新其业务数据。
    /// </summary>
    ImmutableArray<long> Records { get; }
}

/// <summary>
/// 存储目录
/// </summary>
/// <remarks>
/// 此目的地可以用来创建、复制、移动文件和目录到文件系统上下文的目录中。
/// </remarks>
public interface IStorageDestination
{
}
