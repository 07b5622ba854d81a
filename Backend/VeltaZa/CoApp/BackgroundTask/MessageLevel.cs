namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// The level of a background task's message.
/// </summary>
[ExportTarget("Frontend")]
internal enum MessageLevel
{
    Information = 0,
    Success = 1,
    Warning = 2,
    Error = 3,
    Critical = 4,
}
