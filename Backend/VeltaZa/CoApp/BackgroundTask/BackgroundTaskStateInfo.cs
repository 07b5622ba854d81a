using System.Text.Json.Serialization;

namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// A background task in the list of background tasks: its identity, state, times and last message.
/// </summary>
[ExportTarget("Frontend")]
[TransferObject]
internal class BackgroundTaskStateInfo
{
    public string TaskId { get; set; } = "";

    public string TaskName { get; set; } = "";

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public Priravio.CoApp.BackgroundTask.BackgroundTaskState State { get; set; }

    public DateTime CreatedTimeUtc { get; set; }

    public DateTime? StartedTimeUtc { get; set; }

    public DateTime? EndedTimeUtc { get; set; }

    public DateTime? LastAliveTimeUtc { get; set; }

    public string? Message { get; set; }

    [JsonConverter(typeof(JsonStringEnumConverter))]
    public MessageLevel? MessageLevel { get; set; }

    public string? Error { get; set; }

    public static BackgroundTaskStateInfo From(BackgroundTaskItem item) {
        var lastMessage = item.LastMessage;
        return new BackgroundTaskStateInfo {
            TaskId = item.TaskId,
            TaskName = BackgroundTaskName.Format(item.TaskName),
            State = item.State,
            CreatedTimeUtc = item.CreatedTimeUtc,
            StartedTimeUtc = item.StartedTimeUtc,
            EndedTimeUtc = item.EndedTimeUtc,
            LastAliveTimeUtc = item.LastAliveTimeUtc,
            Message = lastMessage?.Message,
            MessageLevel = lastMessage?.MessageLevel,
            Error = item.Exception?.Message,
        };
    }
}
