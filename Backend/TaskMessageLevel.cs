/// <summary>
/// 后台任务状态消息的级别
/// </summary>
internal enum TaskMessageLevel
{
    Trace = 0,
    Debug = 1,
    Information = 2,
    Warning = 3,
    Error = 4,
    Critical = 5,

    /// <summary>通用消息</summary>
    CommonMessage = 6,
}
