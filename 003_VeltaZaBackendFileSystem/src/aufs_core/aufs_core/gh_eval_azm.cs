using System.Collections.Generic;

class gh_eval_azm : IComparer<gh_eval_jn<gh_eval_a17>>
{
    public static readonly gh_eval_azm eval_a =new gh_eval_azm();

    public int Compare(gh_eval_jn<gh_eval_a17> x, gh_eval_jn<gh_eval_a17> y)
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
