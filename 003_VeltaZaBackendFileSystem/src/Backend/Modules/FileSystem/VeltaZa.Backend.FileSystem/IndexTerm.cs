/// <summary>
/// A term of an index field.
/// </summary>
internal readonly struct IndexTerm(string text)
{
    public string GetText() => text;
}
