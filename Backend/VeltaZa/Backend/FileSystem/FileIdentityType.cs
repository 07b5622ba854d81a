namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// How a change names its file (<c>FileIdentityType</c>): by the volume's file reference (NTFS) or by its path (the watcher).
/// </summary>
internal enum FileIdentityType
{
    /// <summary>The file reference number of the volume (NTFS MFT).</summary>
    eval_a = 0,

    /// <summary>The path.</summary>
    eval_b = 1,
}
