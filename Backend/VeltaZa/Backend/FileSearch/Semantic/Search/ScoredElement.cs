using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// An element found and its similarity to the query (cosine).
/// </summary>
internal record ScoredElement(ElementEmbedding Element, double Score);
