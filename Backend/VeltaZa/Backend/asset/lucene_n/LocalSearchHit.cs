namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// A document of the local index that matched: its file id, path and score.
/// </summary>
internal record LocalSearchHit(string? Id, string? Path, float Score);
