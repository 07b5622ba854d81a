/// <summary>
/// The times of a volume index record (from its $STANDARD_INFORMATION): creation, last write and last access, as
/// Windows file times.
/// </summary>
internal readonly struct NtfsRecordTimes
{
    public readonly ulong eval_a;

    public readonly ulong eval_c;

    public readonly ulong eval_e;

    public NtfsRecordTimes(ulong creationTime, ulong lastWriteTime, ulong lastAccessTime)
    {
        eval_a = creationTime;
        eval_c = lastWriteTime;
        eval_e = lastAccessTime;
    }
}
