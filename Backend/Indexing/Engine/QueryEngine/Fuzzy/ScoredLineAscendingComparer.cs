#nullable enable
using System.Collections.Generic;

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Comparer: lowest score first (ascending),
/// and for same score - the line stored earlier comes first.
/// </summary>
internal class ScoredLineAscendingComparer : IComparer<ScoredLine>
{
    public static readonly ScoredLineAscendingComparer Instance = new();

    public unsafe int Compare(ScoredLine x, ScoredLine y)
    {
        var a             = FuzzyScoreComparison.Compare(x.score, y.score);
        if (a != 0)
        {
            return a;
        }

        return x.line.a->NameLength.CompareTo(y.line.a->NameLength);
    }
}
