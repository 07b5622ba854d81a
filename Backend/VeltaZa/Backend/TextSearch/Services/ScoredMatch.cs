/*
 * Pairs an outer float score with its MatchMetrics so candidates rank by Score first and fall back
 * to the metrics' own ordering when scores tie.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.TextSearch.Services;

[DebuggerDisplay("Score: {Score} {Match}")]
internal readonly struct ScoredMatch
{
    public readonly float Score;
    public readonly MatchMetrics Match;

    public ScoredMatch(in float score, in MatchMetrics match)
    {
        Score = score;
        Match = match;
    }

    /// <summary>
    /// Uses &gt; and &lt; rather than CompareTo, so a NaN Score fails both tests and the result
    /// comes from Match. For example, 0.5 against 0.5 also falls through to Match.
    /// </summary>
    public static bool operator >(ScoredMatch left, ScoredMatch right)
    {
        if (left.Score > right.Score)
            return true;
        if (left.Score < right.Score)
            return false;

        return left.Match > right.Match;
    }

    /// <summary>
    /// Defined by swapping the operands of &gt;, so the two operators always agree.
    /// </summary>
    public static bool operator <(ScoredMatch left, ScoredMatch right) => right > left;

    public static bool operator ==(ScoredMatch left, ScoredMatch right) => left.Equals(right);

    public static bool operator !=(ScoredMatch left, ScoredMatch right) => !left.Equals(right);

    public override bool Equals(object obj)
    {
        return obj != null && obj.GetType() == typeof(ScoredMatch) && Equals((ScoredMatch)obj);
    }

    public bool Equals(ScoredMatch other)
    {
        // float.Equals treats NaN as equal to NaN, unlike ==, so two NaN scores can still match.
        if (!Score.Equals(other.Score))
            return false;

        var match = Match;
        return match.Equals(other.Match);
    }

    public override int GetHashCode() => HashCode.Combine(Score, Match);

    public override string ToString() => $"{Score} {Match}";
}
