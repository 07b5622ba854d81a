/// <summary>
/// 演示模式
/// </summary>
internal enum DemoMode
{
    /// <summary>
    /// 不是演示模式
    /// </summary>
    None = 0,

    /// <summary>
    /// 演示模式：不执行任何写操作
    /// </summary>
    Default = 1,
}
