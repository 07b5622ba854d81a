using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.Ntfs;

/// <summary>Orders the volumes' name hits by their score.</summary>
internal sealed class ScoredItemComparer : IComparer<ScoredItem<UsnRecordListItem>>
{
    public static readonly ScoredItemComparer Instance = new();

    public int Compare(ScoredItem<UsnRecordListItem> x, ScoredItem<UsnRecordListItem> y)
    {
        return x.CompareTo(y);
    }
}
