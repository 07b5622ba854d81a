#nullable disable

using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.FileSystem.Searching;

/// <summary>
/// One text of a search (ParsedQueryNode of the query text group): the words, how they are matched, and the time range they ask for.
/// </summary>
internal class SearchTextItem
{
    public SearchTextItem()
    {
    }

    public SearchTextItem(string text, KeywordMatchOptions searchMode, SearchTimeRange timeRange = SearchTimeRange.Empty)
    {
        Text = text;
        SearchMode = searchMode;
        TimeRange = timeRange;
    }

    /// <summary>
    /// A tag searched in the tag fields <paramref name="fieldNames"/>: as the whole tag, or word by word in the standard mode.
    /// </summary>
    public SearchTextItem(string text, string[] fieldNames, VeltaZa.Backend.AI.ImageRecognition.Predictor.RecognitionTagSearchMode searchMode,
        VeltaZa.Backend.Search.Contracts.Models.SearchOccurrence occur)
    {
        Text = text;
        FieldNames = fieldNames;
        SearchMode = searchMode.HasFlag(VeltaZa.Backend.AI.ImageRecognition.Predictor.RecognitionTagSearchMode.Standard) ? KeywordMatchOptions.Default : KeywordMatchOptions.FullMatch;
        Occur = occur;
    }

    /// <summary>
    /// Gets or sets the text searched for.
    /// </summary>
    public string Text { get; set; }

    /// <summary>
    /// Gets or sets how the text is matched.
    /// </summary>
    public KeywordMatchOptions SearchMode { get; set; }

    /// <summary>
    /// Gets or sets the time range the text asks for.
    /// </summary>
    public SearchTimeRange TimeRange { get; set; }

    /// <summary>
    /// Gets or sets the fields the text is searched in (none: the search's own).
    /// </summary>
    public string[] FieldNames { get; set; }

    /// <summary>
    /// Gets or sets how the text joins the other texts.
    /// </summary>
    public VeltaZa.Backend.Search.Contracts.Models.SearchOccurrence Occur { get; set; }
}
