namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// A chunk of text (<c>a</c>) and the header it belongs under (<c>b</c>).
/// </summary>
internal readonly record struct ChunkWithHeader(string a, string b);
