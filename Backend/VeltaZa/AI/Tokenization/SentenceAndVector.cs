namespace VeltaZa.AI.Tokenization;

/// <summary>
/// A sentence and its embedding.
/// </summary>
internal sealed record SentenceAndVector(Sentence Sentence, float[] Embedding);
