/*
 * Three action types describe operations on a scan-state record: adding one, fetching one and
 * updating one. Each passes the source id, origin and directory to the base constructor, then
 * assigns the same values to the inherited properties.
 */
using VeltaZa.FileSystem.FileChange.ChangeDetect;

namespace VeltaZa.Backend.FileSystem;

internal class AddScanStateAction : FileSystemChangeScanAction
{
    public AddScanStateAction(string sourceId, ActionOrigin origin, string directory, FileSystemChangeScanStateRecord record)
        : base(sourceId, origin, directory)
    {
        SourceId = sourceId;
        Origin = origin;
        Directory = directory;
        Record = record;
    }

    /// <summary>
    /// The record to add; it can still be replaced after construction.
    /// </summary>
    public FileSystemChangeScanStateRecord Record { get; set; }
}

internal class GetScanStateAction : FileSystemChangeScanAction
{
    public GetScanStateAction(string sourceId, ActionOrigin origin, string directory)
        : base(sourceId, origin, directory)
    {
        SourceId = sourceId;
        Origin = origin;
        Directory = directory;
    }

    /// <summary>
    /// The constructor leaves this unset, so it is null until a caller assigns the fetched record.
    /// </summary>
    public FileSystemChangeScanStateRecord Record { get; set; }
}

internal class UpdateScanStateAction : FileSystemChangeScanAction
{
    public UpdateScanStateAction(FileSystemChangeDetectStatus status, string sourceId, ActionOrigin origin, string directory, DirectoryProcessState directoryProcessState)
        : base(sourceId, origin, directory)
    {
        Status = status;
        SourceId = sourceId;
        Origin = origin;
        Directory = directory;
        DirectoryProcessState = directoryProcessState;
    }

    /// <summary>
    /// Init-only, so the new status cannot change once construction ends.
    /// </summary>
    public FileSystemChangeDetectStatus Status { get; init; }

    public DirectoryProcessState DirectoryProcessState { get; init; }
}
