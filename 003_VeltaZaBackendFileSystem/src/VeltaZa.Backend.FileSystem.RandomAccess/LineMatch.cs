/// <summary>
/// A match of a query in a line: the line's length, its score, how many chars it matched, where it ends, and how many chars the
/// pattern counts.
/// </summary>
internal struct LineMatch
{
    public int eval_a;

    public float eval_b;

    public int eval_c;

    public int eval_d;

    public int eval_e;

    public LineMatch(int length, ref float score, ref int matched, ref int end, ref int count)
    {
        eval_a = length;
        eval_b = score;
        eval_c = matched;
        eval_d = end;
        eval_e = count;
    }
}
