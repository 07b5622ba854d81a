using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

internal partial class FileSystemSource
{
    /// <summary>The children of a folder of the source, as the folder service lists them (not stored).</summary>
    public List<Unit> Nodes { get; set; }
}
