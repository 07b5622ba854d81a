namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// A query text of a lexical search.
/// </summary>
internal record SearchQuery(string Query);
