namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// One page of hits of a query over the local index: how many documents match in all, the page, and where the next page starts.
/// </summary>
internal record LocalSearchDomain(string Query, int TotalHits, IReadOnlyList<LocalSearchHit> Hits, LocalSearchCursor? Next);
