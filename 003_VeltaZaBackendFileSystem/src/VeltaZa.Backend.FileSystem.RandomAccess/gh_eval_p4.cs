/// <summary>
/// A match of a query in a line: the length matched, its score, where it starts and ends, and how many chars it counts.
/// </summary>
internal struct gh_eval_p4
{
    public int eval_a;

    public float eval_b;

    public int eval_c;

    public int eval_d;

    public int eval_e;

    public gh_eval_p4(int length, ref float score, ref int start, ref int end, ref int count)
    {
        eval_a = length;
        eval_b = score;
        eval_c = start;
        eval_d = end;
        eval_e = count;
    }
}
