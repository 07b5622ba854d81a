namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     工作状态: what a source (an indexed folder) is doing; stored by name in tz_FileSystemSource.Status.
/// </summary>
internal enum SyncState
{
    None = 0,
    Setup = 2,
    Upgrade = 4,
    SetupFail = 8,
    ChangeDetect = 16,
    ChangeProcess = 32,
    Completed = 64,
    Removing = 128,
    RemoveFail = 256,
    Removed = 512
}
