namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>A change scan that the last stop cancelled, to run again: its batch id, source, folder and kept state.</summary>
internal class FileSystemChangeScanResumeRequest : FileSystemChangeScanRequest
{
    public FileSystemChangeScanResumeRequest(string id, FileSystemChangeSource source, string directory, FileSystemChangeScanState state)
        : base(id, source, directory)
    {
        State = state;
    }

    public FileSystemChangeScanState State { get; }
}
