using System.Collections.Generic;
using VeltaZa.Backend.FileSystem;

class NtfsHitComparer : IComparer<ScoredHit<UsnRecordListItem>>
{
    public static readonly NtfsHitComparer Instance =new NtfsHitComparer();

    public int Compare(ScoredHit<UsnRecordListItem> x, ScoredHit<UsnRecordListItem> y)
    {
        int valueCmp = x.b.CompareTo(y.b);

        if (valueCmp != 0)
            return valueCmp;

        int nameLengthCmp = y.a.Name.Length.CompareTo(x.a.Name.Length);

        if (nameLengthCmp != 0)
            return nameLengthCmp;

        int pathLengthCmp = y.a.Path.Length.CompareTo(x.a.Path.Length);

        if (pathLengthCmp != 0)
            return pathLengthCmp;

        int lastAccessCmp = x.a.LastAccessAtUtc.CompareTo(y.a.LastAccessAtUtc);

        if (lastAccessCmp != 0)
            return lastAccessCmp;

        int lastWriteCmp = x.a.LastWriteAtUtc.CompareTo(y.a.LastWriteAtUtc);

        if (lastWriteCmp != 0)
            return lastWriteCmp;

        return x.a.CreatedAtUtc.CompareTo(y.a.CreatedAtUtc);
    }
}
