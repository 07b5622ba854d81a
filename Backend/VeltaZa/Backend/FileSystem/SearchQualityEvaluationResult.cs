using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The measures of each compared method over the data set's queries.
/// </summary>
public class SearchQualityEvaluationResult
{
    public int QueryCount { get; set; }

    public int TopK { get; set; }

    public List<SearchQualityMethodResult> Methods { get; set; } = new();
}
