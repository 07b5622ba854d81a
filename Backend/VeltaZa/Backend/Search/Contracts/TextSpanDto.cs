namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A text span found: its text, the text with the keywords marked, its place in the file and its score.
/// </summary>
internal class TextSpanDto
{
    public string Text { get; set; }

    public string HighlightedText { get; set; }

    public int Sequence { get; set; }

    public double Score { get; set; }
}
