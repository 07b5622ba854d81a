/*
 * A plain holder pairing the configured file system sources with status flags. It has no behavior.
 */
#nullable disable
using VeltaZa.Backend.FileSystem;

internal class MainHubState
{
    public FileSystemSource[] DataSources { get; set; }
    public bool IsAllCompleted { get; set; }
    public bool IsCleaningOrOptimizing { get; set; }
    public bool IsChangeScanProcessing { get; set; }
    public bool IsUsnSupported { get; set; }
}
