using NHibernate;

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
