using VeltaZa.Core;

namespace VeltaZa.Common;

/// <summary>
/// 后台任务的存活消息（推送给前端）：任务标识、名称和最近的状态消息
/// </summary>
internal class BackgroundTaskAliveMessage
{
    public string TaskId { get; set; }

    public string TaskName { get; set; }

    public TaskMessageLevel Level { get; set; }

    public string Message { get; set; }

    public void Set(TaskIdentifier task, in StatusItem state)
    {
        TaskId = task.TaskId;
        TaskName = task.GetDisplayName();
        Level = state.Kind;
        Message = state.Name;
    }
}
