using VeltaZa.Backend.asset.lucene_n;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// Turns resolved hits into the query of their index documents.
/// </summary>
internal interface ISearchResultMapper
{
    LexicalDocumentQuery Map(IReadOnlyList<LocalSearchHit> hits);
}
