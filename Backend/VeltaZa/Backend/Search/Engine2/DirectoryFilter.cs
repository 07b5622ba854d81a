namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// A folder a file search keeps to or leaves out, in a source.
/// </summary>
internal class DirectoryFilter
{
    public string Directory { get; set; }

    public DirectoryFilterType FilterType { get; set; }

    public string SourceId { get; set; }
}
