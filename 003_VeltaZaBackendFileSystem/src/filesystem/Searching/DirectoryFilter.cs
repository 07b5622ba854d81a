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
}
