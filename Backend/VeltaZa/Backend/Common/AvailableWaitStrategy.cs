namespace VeltaZa.Backend.Common;

/// <summary>
/// 限流时需要等待的方式（默认值表示无需等待）
/// </summary>
enum AvailableWaitStrategy
{
    None = 0,

    /// <summary>
    /// 本批次已用完，等待时间窗口结束
    /// </summary>
    WaitWindowFinish,

    /// <summary>
    /// 时间窗口已结束，等待重置
    /// </summary>
    WaitReset
}
