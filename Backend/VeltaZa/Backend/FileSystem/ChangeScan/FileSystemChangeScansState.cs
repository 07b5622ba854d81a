using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.ChangeScan;

/// <summary>The kept change scans by their batch id.</summary>
internal class FileSystemChangeScansState
{
    public IReadOnlyDictionary<string, FileSystemChangeScanState> ChangeScans { get; init; }
}
