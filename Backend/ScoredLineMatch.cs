/// <summary>
/// A scored match of a line (<c>LineMatchScorer</c>): its score and the match it was scored from.
/// </summary>
internal readonly struct ScoredLineMatch
{
    public readonly float Score;

    public readonly LineMatch Match;

    public ScoredLineMatch(in float score, in LineMatch match)
    {
        Score = score;
        Match = match;
    }

    /// <summary>Whether <paramref name="x"/> scores better than <paramref name="y"/>.</summary>
    public static bool IsBetter(in ScoredLineMatch x, in ScoredLineMatch y) => x.Score > y.Score;
}
