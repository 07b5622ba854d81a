namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>A change scan to run: its batch id (<see cref="FileSystemChangeScanState.FormatBatchId"/>), its source and folder.</summary>
internal class FileSystemChangeScanRequest
{
    public FileSystemChangeScanRequest(string id, FileSystemChangeSource source, string directory)
    {
        Id = id;
        Source = source;
        Directory = directory;
    }

    public string Id { get; }

    public FileSystemChangeSource Source { get; }

    public string Directory { get; }
}
