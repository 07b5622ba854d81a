using VeltaZa.Backend.asset.lucene_n;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// The index documents asked for: the hits, in their order, and the engine that found them.
/// </summary>
internal record LexicalDocumentQuery(IReadOnlyList<LocalSearchHit> Hits, string From);
