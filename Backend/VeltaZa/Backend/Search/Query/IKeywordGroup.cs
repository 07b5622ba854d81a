namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// A query text and the keywords it holds.
/// </summary>
internal interface IKeywordGroup
{
    string Text { get; }

    IReadOnlyList<string> Keywords { get; }
}
