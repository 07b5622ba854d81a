namespace VeltaZa.AI.Tokenization;

/// <summary>
/// A piece of text and the offset where it starts in its document.
/// </summary>
internal sealed record SentenceFragment(string Text, int Offset);
