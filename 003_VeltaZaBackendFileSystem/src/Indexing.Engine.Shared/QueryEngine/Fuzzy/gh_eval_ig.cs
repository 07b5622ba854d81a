#nullable enable

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Score comparison of the fuzzy scorer.
/// </summary>
internal static class gh_eval_ig
{
    public static int eval_a(float x, float y) => x.CompareTo(y);

    /// <summary>The number of chars of the pattern to match.</summary>
    public static int eval_a(in VeltaZa.Backend.FileSystem.gh_eval_iq pattern) => pattern.d;
}
