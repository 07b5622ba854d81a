using NHibernate;
using VeltaZa.Backend.FileSystem.Contracts.Dto;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;
using VeltaZa.Backend.FileSystem.Impl.Manager;
using VeltaZa.Backend.FileSystem.Impl.Manager.Impl.LastModifier;
using VeltaZa.Core.FileSystem;
using VeltaZa.Core.FileSystem.FileSystem.Repository.Entity;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// 容量参数
/// </summary>
class LastModifierVolume
{
    /// <summary>
    /// 内部修改数
    /// </summary>
    public int InnerChangeCount;
    /// <summary>
    /// 外部修改数
    /// </summary>
    public int OuterChangeCount;

    /// <summary>
    /// 异常文件
    /// </summary>
    public int ExceptionFileCount;

    /// <summary>
    /// 已通知
    /// </summary>
    public int ModifiedCount;
}
