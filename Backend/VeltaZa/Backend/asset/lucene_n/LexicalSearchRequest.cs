namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// A lexical search request: the query texts to search, each on its own.
/// </summary>
internal record LexicalSearchRequest(string[]? Items);
