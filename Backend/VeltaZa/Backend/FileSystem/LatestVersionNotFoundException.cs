/*
 * A FileObjectNotFoundException that also carries, in Records, the record ids the lookup was based
 * on.
 */
using System.Collections.Immutable;

using VeltaZa.Backend.FileSystem.IO;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// 查询的记录集合之中不存在已登记的文件
/// </summary>
/// <param name="Message"></param>
/// <param name="InnerException"></param>
public class LatestVersionNotFoundException(string Message, Exception InnerException) : FileObjectNotFoundException(Message, InnerException)
{
    /// <summary>
    /// Passes a null inner exception through to the primary constructor.
    /// </summary>
    public LatestVersionNotFoundException(string Message)
        : this(Message, null) { }

    /// <summary>
    /// 文件选择器所指向的记录
    /// </summary>
    public ImmutableArray<long> Records { get; set; }
}
