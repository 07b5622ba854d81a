/// <summary>
/// A scored match of a line (<c>LineMatchScorer</c>): its score and the match it was scored from.
/// </summary>
internal readonly struct gh_eval_p2
{
    public readonly float a;

    public readonly gh_eval_p4 b;

    public gh_eval_p2(in float score, in gh_eval_p4 match)
    {
        a = score;
        b = match;
    }

    /// <summary>Whether <paramref name="x"/> scores better than <paramref name="y"/>.</summary>
    public static bool eval_d(in gh_eval_p2 x, in gh_eval_p2 y) => x.a > y.a;
}
