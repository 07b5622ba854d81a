using System;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     运行时综合状态 of a source: its health, the code and text of the last problem, and when it changed.
/// </summary>
internal class SyncRuntimeState
{
    public const string StoppedCode = "Stopped";

    public FileSystemSourceHealth Status { get; set; } = FileSystemSourceHealth.Normal;

    public string StatusCode { get; set; }

    public string StatusText { get; set; }

    public DateTime? UpdatedAt { get; set; }

    /// <summary>
    ///     The state of a source that no watcher or scan runs for yet.
    /// </summary>
    public static SyncRuntimeState CreateStopped()
    {
        return new SyncRuntimeState { Status = FileSystemSourceHealth.Normal, StatusCode = StoppedCode };
    }
}
