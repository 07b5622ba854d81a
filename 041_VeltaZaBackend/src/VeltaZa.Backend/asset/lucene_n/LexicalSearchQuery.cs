namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// One item of a lexical search request as a query.
/// </summary>
internal record LexicalSearchQuery(string Item) : SearchQuery(Item);
