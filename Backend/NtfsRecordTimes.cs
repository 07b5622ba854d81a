/// <summary>
/// The times of a volume index record (from its $STANDARD_INFORMATION): creation, last write and last access, as
/// Windows file times.
/// </summary>
internal readonly struct NtfsRecordTimes
{
    public readonly ulong CreationTime;

    public readonly ulong LastWriteTime;

    public readonly ulong LastAccessTime;

    public NtfsRecordTimes(ulong creationTime, ulong lastWriteTime, ulong lastAccessTime)
    {
        CreationTime = creationTime;
        LastWriteTime = lastWriteTime;
        LastAccessTime = lastAccessTime;
    }
}
