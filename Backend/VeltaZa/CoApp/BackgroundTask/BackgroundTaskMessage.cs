namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// A message of a background task: its text, level and optional custom type and data.
/// </summary>
internal readonly struct BackgroundTaskMessage
{
    public BackgroundTaskMessage(MessageLevel messageLevel, string message, string? customType = null, object? customData = null) {
        MessageLevel = messageLevel;
        Message = message;
        CustomType = customType;
        CustomData = customData;
    }

    public string Message { get; }

    public MessageLevel MessageLevel { get; }

    public string? CustomType { get; }

    public object? CustomData { get; }

    public override string ToString() {
        return $"{{ Message = {Message}, MessageLevel = {MessageLevel} }}";
    }
}
