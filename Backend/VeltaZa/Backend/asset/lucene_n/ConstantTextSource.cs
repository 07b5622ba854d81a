namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Text source that always returns the text it was created with
/// </summary>
internal class ConstantTextSource : ITextSource
{
    private readonly string _text;

    public ConstantTextSource(string text)
    {
        _text = text;
    }

    public Task<string> GetTextAsync()
    {
        // The same string is returned on every call; nothing is computed lazily.
        return Task.FromResult(_text);
    }
}
