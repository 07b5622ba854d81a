/// <summary>
/// What to clean in the data directory besides the index and the fast-change folder: the log folder too (the default).
/// </summary>
internal class CleanDataDirectoryInput
{
    public bool ClearLog { get; set; } = true;
}
