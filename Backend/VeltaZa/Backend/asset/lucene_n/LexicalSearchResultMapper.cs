using VeltaZa.Backend.Search.Contracts;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Turns the resolved hits of the local index into the query of their documents, as found by the tag search.
/// </summary>
internal class LexicalSearchResultMapper : ISearchResultMapper
{
    public LexicalDocumentQuery Map(IReadOnlyList<LocalSearchHit> hits)
    {
        return new LexicalDocumentQuery(hits, nameof(VeltaZa.FileSystem.Searching.SearchEngineSource.RecognitionTag));
    }
}
