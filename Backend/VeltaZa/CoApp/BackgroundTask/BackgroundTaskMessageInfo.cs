/*
 * A mutable holder for one task message: text, level, and an optional custom type and payload. The
 * two Update overloads overwrite every field, so one instance can be reused across messages.
 */
using System.Runtime.CompilerServices;

namespace VeltaZa.CoApp.BackgroundTask;

[TransferObject]
internal class BackgroundTaskMessageInfo
{
    private string _message;
    private MessageLevel _messageLevel;
    private string? _customType;
    private object? _customData;

    public string Message {
        get => _message;
        set => _message = value;
    }

    public MessageLevel MessageLevel {
        get => _messageLevel;
        set => _messageLevel = value;
    }

    [ExportTarget("Frontend")]
    public MessageLevel MessageType => MessageLevel;

    public string? CustomType {
        get => _customType;
        set => _customType = value;
    }

    public object? CustomData {
        get => _customData;
        set => _customData = value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(in BackgroundTaskMessage message) {
        Message = message.Message;
        MessageLevel = message.MessageLevel;
        CustomType = message.CustomType;
        CustomData = message.CustomData;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update(in MessageLevel level, string message, string? customType = null, object? customData = null) {
        Message = message;
        MessageLevel = level;
        CustomType = customType;
        CustomData = customData;
    }

    public override string ToString() {
        // CustomData is left out of this text, so the payload is never formatted.
        return $"{{ Message = {Message}, MessageLevel = {MessageLevel}, CustomType = {CustomType} }}";
    }
}
