namespace VeltaZa.Core;

/// <summary>
/// 任务标识工厂方法。
/// 入口：CreateBuilder("XXX") 返回 TaskIdBuilder，继续链式调用。
/// </summary>
internal static class TaskIdFactory
{
    /// <summary>
    /// 拼接任务 ID（taskId + "." + name）。
    /// </summary>
    public static string CombineTaskId(string taskId, string name) =>
        taskId + "." + name;

    /// <summary>
    /// 创建任务 ID 构建器。
    /// </summary>
    public static TaskIdBuilder CreateBuilder(string taskId) =>
        new TaskIdBuilder().WithTaskId(taskId);

    /// <summary>
    /// 一行直出：仅任务 ID。
    /// </summary>
    public static TaskIdentifier Create(string taskId) =>
        new TaskIdentifier(taskId);

    /// <summary>
    /// 一行直出：简称和详细名。
    /// </summary>
    public static TaskIdentifier Create(string taskId, string shortName, string detailName) =>
        Create(taskId, CreateTaskName(shortName, detailName));

    /// <summary>
    /// 一行直出：显式任务名称。
    /// </summary>
    public static TaskIdentifier Create(string taskId, TaskName taskName) =>
        new TaskIdentifier(taskId, taskName);

    /// <summary>
    /// 创建完整任务名称（DetailName 为 ShortName + "（" + DetailName + "）"）。
    /// </summary>
    public static TaskName CreateTaskName(string shortName, string detailName) =>
        new(shortName, shortName + "（" + detailName + "）");

    /// <summary>
    /// 创建简短任务名称（DetailName 与 ShortName 相同，空时为 ""）。
    /// </summary>
    public static TaskName CreateTaskName(string shortName) =>
        new(shortName, shortName ?? "");
}
