namespace VeltaZa.AI.Tokenization;

/// <summary>
/// A sentence to encode: its text fragment (the text and where it starts in its document).
/// </summary>
internal sealed class Sentence
{
    public Sentence(string text, int offset)
        : this(new SentenceFragment(text, offset))
    {
    }

    public Sentence(SentenceFragment fragment)
    {
        Fragment = fragment;
    }

    public SentenceFragment Fragment { get; }

    public static Sentence From(Sentence sentence) => new(sentence.Fragment);

    public override string ToString() => Fragment.Text;
}
