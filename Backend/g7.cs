/// <summary>
/// 演示模式配置选项
/// </summary>
internal class DemoModeOptions
{
    /// <summary>
    /// 演示模式
    /// </summary>
    /// <remarks>
    /// 演示模式下，不执行任何写操作，只执行读操作
    /// </remarks>
    public DemoMode Mode { get; set; }

    public bool AllowChangeScan { get; set; }
}
