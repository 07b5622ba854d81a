/// <summary>
/// The data directory's size before and after a clean.
/// </summary>
internal class CleanDataDirectoryOutput
{
    public DataDirectorySize BeforeSize { get; set; }

    public DataDirectorySize AfterSize { get; set; }
}
