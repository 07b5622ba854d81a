using Lucene.Net.Search;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Where the next page of a local search starts: the last hit of the page before.
/// </summary>
internal record LocalSearchCursor(ScoreDoc After);
