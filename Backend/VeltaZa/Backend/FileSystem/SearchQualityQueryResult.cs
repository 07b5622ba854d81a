using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// One query of the data set run with one method: its first K hits and the rank of the first expected one (0: none).
/// </summary>
public class SearchQualityQueryResult
{
    public string Query { get; set; }

    public List<string> Expected { get; set; } = new();

    public List<string> Hits { get; set; } = new();

    public int FirstRelevantRank { get; set; }

    public int RelevantCount { get; set; }
}
