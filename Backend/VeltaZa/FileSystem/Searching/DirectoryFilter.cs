#nullable disable

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// A folder a search is kept to (gh_eval_axu).
/// </summary>
internal class DirectoryFilter
{
    /// <summary>
    /// Gets or sets the folder.
    /// </summary>
    public string Directory { get; set; }

    /// <summary>
    /// Gets or sets whether the search is kept to the folder or leaves it out.
    /// </summary>
    public DirectoryFilterType FilterType { get; set; }

    /// <summary>
    /// Gets or sets the source of the folder.
    /// </summary>
    public string SourceId { get; set; }
}
