/// <summary>
/// The size of the data directory: all its files, in bytes.
/// </summary>
internal class DataDirectorySize
{
    public long TotalSize { get; set; }
}
