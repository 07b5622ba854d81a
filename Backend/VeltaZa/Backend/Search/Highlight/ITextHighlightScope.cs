namespace VeltaZa.Backend.Search.Highlight;

/// <summary>
/// Marks one query's keywords in texts.
/// </summary>
internal interface ITextHighlightScope : IDisposable
{
    /// <summary>The text with the keywords marked, or null when it holds none.</summary>
    ValueTask<string> HighlightAsync(string text);
}
