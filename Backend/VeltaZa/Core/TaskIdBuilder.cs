/*
 * Collects a task ID, an optional task name and a detail level through chained setters, and Build
 * turns them into a TaskIdentifier. Each setter overwrites its field and returns the same builder,
 * so the last call wins and the order of calls is otherwise free.
 */
namespace VeltaZa.Core;

/// <summary>
/// 任务 ID 渐进式构建器。
/// 调用链：TaskIdFactory.CreateBuilder("X").WithTaskName("Y", "Z").Full().Build()
/// 所有中间方法返回 TaskIdBuilder，
/// 终止方法 .Build() 返回 TaskIdentifier。
/// </summary>
internal class TaskIdBuilder
{
    private string _taskId;
    private TaskName? _taskName;
    private TaskIdLevel _level;

    public TaskIdBuilder WithTaskId(string taskId)
    {
        _taskId = taskId;
        return this;
    }

    public TaskIdBuilder WithTaskName(TaskName taskName)
    {
        _taskName = taskName;
        return this;
    }

    /// <summary>
    /// The factory wraps the detail name in the short name: "A" and "B" give the detail "A（B）".
    /// </summary>
    public TaskIdBuilder WithTaskName(string shortName, string detailName) =>
        WithTaskName(TaskIdFactory.CreateTaskName(shortName, detailName));

    public TaskIdBuilder Where(TaskIdLevel level)
    {
        _level = level;
        return this;
    }

    /// <summary>设为 Full 等级。</summary>
    public TaskIdBuilder Full()
    {
        _level = TaskIdLevel.Full;
        return this;
    }

    /// <summary>设为 Last 等级。</summary>
    public TaskIdBuilder Last()
    {
        _level = TaskIdLevel.Last;
        return this;
    }

    /// <summary>
    /// 构建最终任务标识。
    /// </summary>
    public TaskIdentifier Build()
    {
        if (_taskId == null) throw new ArgumentNullException(nameof(_taskId));
        // With no name set, the default TaskName is passed, and with no level call, Level stays
        // null.
        return new TaskIdentifier(_taskId, _taskName.GetValueOrDefault(), new TaskIdOptions { Level = _level });
    }

    /// <summary>
    /// 支持隐式转换为 TaskIdentifier（触发 Build()）。
    /// </summary>
    public static implicit operator TaskIdentifier(TaskIdBuilder builder) => builder.Build();
}
