namespace Priravio.CoApp.BackgroundTask;

/// <summary>
/// The state of a background task.
/// </summary>
[VeltaZa.ExportTarget("Frontend")]
internal enum BackgroundTaskState
{
    /// <summary>Registered, not started yet (waiting for the tasks it depends on)</summary>
    Waiting = 0,

    /// <summary>Running</summary>
    Running = 1,

    /// <summary>Paused</summary>
    Paused = 2,

    /// <summary>Ended without error</summary>
    Completed = 3,

    /// <summary>Cancelled</summary>
    Cancelled = 4,

    /// <summary>Ended with an error</summary>
    Failed = 5,
}
