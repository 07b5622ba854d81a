namespace VeltaZa;

/// <summary>
/// Whether an item of the file system is a file or a folder (gh_eval_ok).
/// </summary>
internal enum FileSystemType
{
    File = 0,
    Directory = 1
}
