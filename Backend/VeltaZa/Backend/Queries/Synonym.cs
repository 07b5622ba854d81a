namespace VeltaZa.Backend.Queries;

internal class Synonym
{
    public Synonym(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
