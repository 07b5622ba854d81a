namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The hits of one query of a lexical search request.
/// </summary>
internal record LexicalSearchDomainResult(SearchQuery Query, LocalSearchDomain Domain);
