/// <summary>
/// 后台任务所处的阶段：未进入（默认值）、已进入、已退出
/// </summary>
internal enum BackgroundTaskPhase
{
    /// <summary>已进入</summary>
    eval_b = 1,

    /// <summary>已退出</summary>
    eval_c = 2,
}
