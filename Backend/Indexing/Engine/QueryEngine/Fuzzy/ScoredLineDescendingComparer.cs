#nullable enable
using System.Collections.Generic;

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Comparer: best score first (descending),
/// and for same score - the line stored later comes first.
/// </summary>
internal class ScoredLineDescendingComparer : IComparer<ScoredLine>
{
    public static readonly ScoredLineDescendingComparer Instance = new();

    public unsafe int Compare(ScoredLine x, ScoredLine y)
    {
        var a             = FuzzyScoreComparison.Compare(y.score, x.score);
        if (a != 0)
        {
            return a;
        }

        return y.line.a->NameLength.CompareTo(x.line.a->NameLength);
    }
}
