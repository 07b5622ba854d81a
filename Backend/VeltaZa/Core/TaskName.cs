/*
 * Wraps task identifiers and names as readonly structs for logging and JSON. A TaskIdentifier
 * pairs a machine-readable id with an optional TaskName, and TaskName falls back from DetailName
 * to ShortName wherever text is needed.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;

namespace VeltaZa.Core;

#region TaskId / TaskName 语义化包装

/// <summary>
/// 任务标识：机器可读，一般为英语缩写，用于日志、监控、代码过滤。
/// </summary>
[DebuggerDisplay("TaskId = {TaskId}, TaskName = {TaskName}")]
internal readonly struct TaskIdentifier
{
    [JsonPropertyName("taskId")]
    public readonly string TaskId;

    [JsonPropertyName("taskName")]
    public readonly TaskName TaskName;

    private readonly string _text;

    public readonly TaskIdOptions Options;

    public TaskIdentifier(string taskId, TaskIdOptions options = null)
    {
        TaskId  = taskId;
        // With no name given, TaskName is default, so both of its strings are null and
        // GetDisplayName returns null.
        TaskName = default;
        _text   = taskId;
        Options = options ?? new TaskIdOptions();
    }

    public TaskIdentifier(string taskId, TaskName taskName, TaskIdOptions options = null)
    {
        TaskId  = taskId;
        TaskName = taskName;
        // The name part uses DetailName ?? ShortName, so ("sync", new TaskName("sync", "Sync
        // files")) gives "sync.Sync files".
        _text   = taskId + "." + taskName.ToString();
        Options = options ?? new TaskIdOptions();
    }

    /// <summary>
    /// Converting to string gives only TaskId, while ToString also includes the name.
    /// </summary>
    public static implicit operator string(TaskIdentifier taskId) => taskId.TaskId;

    public string GetDisplayName() => TaskName.GetDisplayName();

    public override string ToString() => _text;
}

/// <summary>
/// 任务名称：机器简称 + 人类可读描述。
/// DetailName 可为空，为空时显示 ShortName。
/// </summary>
[DebuggerDisplay("ShortName = {ShortName}, DetailName = {DetailName}")]
internal readonly struct TaskName
{
    [JsonPropertyName("shortName")]
    public readonly string ShortName;

    [JsonPropertyName("detailName")]
    public readonly string DetailName;

    public TaskName(string shortName, string detailName)
    {
        ShortName  = shortName;
        DetailName = detailName;
    }

    /// <summary>
    /// A TaskName made from a plain string has a null DetailName, so converting it back yields the
    /// original short name.
    /// </summary>
    public static implicit operator string(TaskName taskName) => taskName.DetailName ?? taskName.ShortName;
    public static implicit operator TaskName(string shortName) => new TaskName(shortName, null);

    public static TaskName FromShortName(string shortName) => shortName;
    /// <summary>
    /// Both helpers use the implicit conversion above and return the same text as ToString.
    /// </summary>
    public static string eval_a(TaskName taskName) => taskName;
    public static string Format(TaskName taskName) => taskName;

    public string GetDisplayName()  => DetailName ?? ShortName;
    public override string ToString() => DetailName ?? ShortName;
}

#endregion
