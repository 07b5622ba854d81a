#nullable disable

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// The texts of one search (SearchTextGroup).
/// </summary>
internal class SearchTextGroup
{
    public SearchTextGroup()
    {
    }

    public SearchTextGroup(SearchTextItem[] items)
    {
        Items = items;
    }

    /// <summary>
    /// Gets or sets the texts.
    /// </summary>
    public SearchTextItem[] Items { get; set; }
}
