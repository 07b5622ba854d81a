using System;

namespace VeltaZa.Backend.FileSystem;

public class VersionFileDto
{
    public string Path { get; set; }

    public long Size { get; set; }

    public DateTime LastWriteTimeUtc { get; set; }

    /// <summary>The most recently written of the versions.</summary>
    public bool IsLatest { get; set; }
}
