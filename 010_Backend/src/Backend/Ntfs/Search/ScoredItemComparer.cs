using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>Orders the volumes' name hits by their score.</summary>
internal sealed class ScoredItemComparer : IComparer<ScoredItem<gh_eval_a17>>
{
    public static readonly ScoredItemComparer Instance = new();

    public int Compare(ScoredItem<gh_eval_a17> x, ScoredItem<gh_eval_a17> y)
    {
        return x.CompareTo(y);
    }
}
