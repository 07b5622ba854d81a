namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// How a semantic query matches text spans: by meaning alone, or by meaning among the spans holding one of its keywords.
/// </summary>
internal enum QueryMode
{
    Semantic = 0,
    Hybrid = 1
}
