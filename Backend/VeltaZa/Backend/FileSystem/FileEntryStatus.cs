namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The state of a row of tz_FileSystem (<c>FileEntryStatus</c>, column Status).
/// </summary>
internal enum FileEntryStatus
{
    /// <summary>Recorded by the index setup or the change processor as it is on the disk.</summary>
    Indexed,
}
