#nullable disable

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// One text of a search (gh_eval_ju of the query text group): the words, how they are matched, and the time range they ask for.
/// </summary>
internal class SearchTextItem
{
    public SearchTextItem()
    {
    }

    public SearchTextItem(string text, gh_eval_jv searchMode, gh_eval_jr timeRange = gh_eval_jr.Empty)
    {
        Text = text;
        SearchMode = searchMode;
        TimeRange = timeRange;
    }

    /// <summary>
    /// Gets or sets the text searched for.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets how the text is matched.
    /// </summary>
    public gh_eval_jv SearchMode { get; set; }

    /// <summary>
    /// Gets or sets the time range the text asks for.
    /// </summary>
    public gh_eval_jr TimeRange { get; set; }
}
