namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A chunk of text and its embedding.
/// </summary>
internal readonly record struct EncodedChunk(string Text, float[] Vector);
