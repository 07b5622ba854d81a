#nullable enable

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Score comparison of the fuzzy scorer.
/// </summary>
internal static class FuzzyScoreComparison
{
    public static int Compare(float x, float y) => x.CompareTo(y);

    /// <summary>The number of chars of the pattern to match.</summary>
    public static int GetPatternLength(in VeltaZa.Backend.FileSystem.LinePattern pattern) => pattern.Length;
}
