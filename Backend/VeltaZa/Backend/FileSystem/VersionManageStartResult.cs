using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The versions of a file found in its folder, newest first.
/// </summary>
public class VersionManageStartResult
{
    /// <summary>The name the versions share (without the version marks).</summary>
    public string BaseName { get; set; }

    public List<VersionFileDto> Files { get; set; } = new();
}
