namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Source of a text that is read on demand
/// </summary>
internal interface ITextSource
{
    Task<string> GetTextAsync();
}
