/// <summary>
/// A match of a query in a line: the line's length, its score, how many chars it matched, where it ends, and how many chars the
/// pattern counts.
/// </summary>
internal struct LineMatch
{
    public int LineLength;

    public float Score;

    public int MatchedCount;

    public int End;

    public int PatternLength;

    public LineMatch(int length, ref float score, ref int matched, ref int end, ref int count)
    {
        LineLength = length;
        Score = score;
        MatchedCount = matched;
        End = end;
        PatternLength = count;
    }
}
