namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A chunk of text, its embedding and the header it belongs under.
/// </summary>
internal readonly record struct EncodedChunkWithHeader(string Text, float[] Vector, string Header);
