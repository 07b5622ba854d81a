namespace VeltaZa.Backend.FileSystem;

/// <summary>
///     Health of a running source (tz_FileSystemSource.RuntimeState_Status, 10 = normal by default).
/// </summary>
internal enum SyncRuntimeStatus
{
    Unknown = 0,
    Normal = 10,
    Warning = 20,
    Blocked = 30,
    Error = 40
}
