/// <summary>
/// 后台任务的运行状态
/// </summary>
internal enum BackgroundTaskStatus
{
    /// <summary>运行中</summary>
    eval_a = 0,

    /// <summary>已暂停</summary>
    eval_b = 1,

    /// <summary>已取消</summary>
    eval_c = 2,

    /// <summary>正在停止</summary>
    Stopping = 3,
}
