namespace VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// A folder a search tree request keeps to or leaves out (SearchTreeDirectoryFilter of SearchTreeQueries).
/// </summary>
internal class DirectoryFilter
{
    public string Directory { get; set; }

    public DirectoryFilterMode Behavior { get; set; }

    public string SourceId { get; set; }
}
