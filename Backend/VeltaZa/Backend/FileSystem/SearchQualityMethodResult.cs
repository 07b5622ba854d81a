using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// One method's measures, averaged over the queries: the share of queries with an expected file in the first K hits, the
/// share of expected files found there, the share of the K hits that are expected, the mean reciprocal rank of the first
/// expected hit, and the mean time of a query.
/// </summary>
public class SearchQualityMethodResult
{
    public string MethodId { get; set; }

    public string Name { get; set; }

    public double HitRate { get; set; }

    public double Recall { get; set; }

    public double Precision { get; set; }

    public double MeanReciprocalRank { get; set; }

    public double AverageMilliseconds { get; set; }

    public List<SearchQualityQueryResult> Queries { get; set; } = new();
}
