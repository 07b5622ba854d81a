/*
 * Orders scored file hits by ascending score. Ties go first to the longer name, then to the longer
 * path, then to the earlier last-access, last-write and creation times.
 */
using System.Collections.Generic;
using VeltaZa.Backend.FileSystem;

class NtfsHitComparer : IComparer<ScoredHit<UsnRecordListItem>>
{
    public static readonly NtfsHitComparer Instance =new NtfsHitComparer();

    public int Compare(ScoredHit<UsnRecordListItem> x, ScoredHit<UsnRecordListItem> y)
    {
        int valueCmp = x.Score.CompareTo(y.Score);

        if (valueCmp != 0)
            return valueCmp;

        // The operands are swapped so the longer name sorts first. With equal scores and names of
        // 8 and 5 chars, the 8-char hit comes first.
        int nameLengthCmp = y.Item.Name.Length.CompareTo(x.Item.Name.Length);

        if (nameLengthCmp != 0)
            return nameLengthCmp;

        int pathLengthCmp = y.Item.Path.Length.CompareTo(x.Item.Path.Length);

        if (pathLengthCmp != 0)
            return pathLengthCmp;

        int lastAccessCmp = x.Item.LastAccessAtUtc.CompareTo(y.Item.LastAccessAtUtc);

        if (lastAccessCmp != 0)
            return lastAccessCmp;

        int lastWriteCmp = x.Item.LastWriteAtUtc.CompareTo(y.Item.LastWriteAtUtc);

        if (lastWriteCmp != 0)
            return lastWriteCmp;

        return x.Item.CreatedAtUtc.CompareTo(y.Item.CreatedAtUtc);
    }
}
