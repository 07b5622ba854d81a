using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.Search.Highlight;

/// <summary>
/// Marks the keywords of a query in texts.
/// </summary>
internal interface ITextHighlighter
{
    ValueTask<ITextHighlightScope> HighlightAsync(IKeywordGroup keywordGroup);
}
