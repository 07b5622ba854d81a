namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>A change scan as tz_FileSystemChangeScanState keeps it (<see cref="FileSystemChangeScanCenter"/>).</summary>
internal class FileSystemChangeScanState
{
    public string Id { get; set; }

    public string SourceId { get; set; }

    public string Directory { get; set; }

    /// <summary>The id of a source's scan batch: the source's id first.</summary>
    public static string FormatBatchId(string sourceId, string id)
    {
        return sourceId + "." + id;
    }
}
