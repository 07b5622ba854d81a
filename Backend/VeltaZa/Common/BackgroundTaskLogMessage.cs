namespace VeltaZa.Common;

/// <summary>
/// 后台任务的日志消息（推送给前端）：级别、消息、附加信息和状态数据
/// </summary>
internal class BackgroundTaskLogMessage
{
    public TaskMessageLevel Level { get; set; }

    public string Message { get; set; }

    public string Extra { get; set; }

    public object State { get; set; }

    /// <summary>
    /// 取后台任务状态消息的内容
    /// </summary>
    public void Set(in StatusItem state)
    {
        Set(state.Kind, state.Name, state.Text, state.Value);
    }

    public void Set(in TaskMessageLevel level, string message, string extra, object state)
    {
        Level = level;
        Message = message;
        Extra = extra;
        State = state;
    }
}
