namespace VeltaZa.Core;

/// <summary>
/// 任务常量（跨模块通用）。
/// </summary>
internal class TaskLevel
{
    /// <summary>嵌入</summary>
    public const string Embedding = "Embedding";

    /// <summary>
    /// 同一文件的不同更改负载
    /// </summary>
    public const string DifferentChangePayloadWithSameFile = "DifferentChangePayloadWithSameFile";

    /// <summary>
    /// 检测到降级应用启动
    /// </summary>
    public const string AppDowngradeDetected = "AppDowngradeDetected";
}
