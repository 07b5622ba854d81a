namespace VeltaZa.Backend.FileSystem.Entities;

/// <summary>
/// NotReady is 0, so a new record starts there unless State is set.
/// </summary>
public enum UpdateRecordState
{
    /// <summary>
    /// 准备中，后台更新系统尚未开始处理该记录
    /// </summary>
    NotReady,
    /// <summary>
    /// 更新系统正在处理中
    /// </summary>
    Updating,
    /// <summary>
    /// 更新系统已完成处理
    /// </summary>
    Completed
}
