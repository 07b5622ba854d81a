namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// The answer to a lexical search request: one result per query, or the error that stopped the search.
/// </summary>
internal record LexicalSearchResponse(LexicalSearchDomainResult[] Domains, string? Error);
