/*
 * Contracts for detecting and processing file system changes. Enums record how a change happened,
 * where it was detected, its priority, which aspects merge and how far processing got. Interfaces
 * describe a change record, batch processing, listeners, a deprecated handler and detection runs
 * that start from options or resume from saved info.
 */
namespace VeltaZa.FileSystem.FileChange;

using VeltaZa.FileSystem.FileChange.ChangeDetect;

[FlagsModel]
internal enum FileSystemChangeProcessStatus
{
    /// <summary>
    /// Each non-zero status is a distinct power of two, from Prepared = 2 up to Done = 8192.
    /// </summary>
    None = 0,
    Prepared = 2,
    Cancelled = 8,
    Ignored = 32,
    Merged = 64,
    Fail = 128,
    PendingRetry = 512,
    PendingConfirm = 2048,
    Done = 8192
}

internal interface IFileSystemChangeBatchProcessor
{
    /// <summary>
    /// Receives the whole batch as one read-only list, not one call per change.
    /// </summary>
    Task Process(IReadOnlyList<FileSystemChangeItem> changes);
}

internal enum FileSystemChangeSource
{
    None = 0,
    Watcher = 16,
    Scanner = 32
}

/// <summary>
/// Backed by a byte, so Low &lt; Normal &lt; High compares numerically (0 &lt; 20 &lt; 40).
/// </summary>
internal enum FileSystemChangePriority : byte
{
    Low = 0,
    Normal = 20,
    High = 40
}

/// <summary>
/// Marked [Flags], so aspects combine bitwise, e.g. Path | Content = 6.
/// </summary>
[Flags]
internal enum FileSystemChangeMergeFlags
{
    None = 0,
    Path = 2,
    Content = 4,
    Attributes = 16
}

/// <summary>
/// Bit values allow combined types, e.g. Created | Modified = 5.
/// </summary>
[Flags]
[EnumModel]
internal enum FileSystemChangeType
{
    Created = 1,
    Deleted = 2,
    Modified = 4,
    Renamed = 8
}

internal interface IFileSystemChange
{
    DateTime DetectAtUtc { get; set; }
    FileSystemChangeSource DetectBy { get; set; }
    DateTime ChangeAtUtc { get; set; }
    FileSystemChangeType ChangeType { get; set; }
    string Path { get; set; }
    string NewPath { get; set; }
}

internal interface IFileSystemChangeListener
{
    void lx(FileSystemChange change);
}

/// <summary>
/// Marked [Obsolete], so the compiler warns wherever this interface is used.
/// </summary>
[Obsolete]
internal interface IFileSystemChangeHandler
{
    Task Handle(FileSystemChangeEvent changeEvent);
}

internal interface IFileSystemChangeDetectRunner
{
    void Cancel(FileSystemChangeDetectOptions options);
    Task<FileSystemChangeDetectResult> Run(TaskExecutionContext context, FileSystemChangeDetectOptions options);
    /// <summary>
    /// This overload continues a run from saved resume info instead of starting from options.
    /// </summary>
    Task<FileSystemChangeDetectResult> Run(TaskExecutionContext context, FileSystemChangeDetectResumeInfo resumeInfo);
}

internal interface IFileSystemChangeDetectTask
{
    string Id { get; set; }
    string SourceId { get; set; }
    string Directory { get; set; }
    FileSystemChangeDetectStatus Status { get; set; }
    DateTime BeginDate { get; set; }
    DateTime? LastDetectTime { get; set; }
}
