/*
 * Holds the counts and score for one text-search match as a struct that can be summed field by
 * field and ordered. Ordering is lexicographic: HitScore decides first, then HitCount,
 * HitWordLength, TextLength and CaseMatch in turn. None marks "no match" with a HitCount of -1 and
 * a NaN score.
 */
using System;
using System.Diagnostics;

namespace VeltaZa.Backend.TextSearch.Services;

[DebuggerDisplay("HitScore: {HitScore}, HitCount: {HitCount}, HitWordLength: {HitWordLength}, TextLength: {TextLength}, CaseMatch: {CaseMatch}")]
internal struct MatchMetrics
{
    /// <summary>
    /// The NaN score places None below every real score, because float.CompareTo ranks NaN lowest.
    /// float.Equals treats NaN as equal to NaN, so None == None still holds.
    /// </summary>
    public static readonly MatchMetrics None = new MatchMetrics(-1, float.NaN, 0, 0, 0);

    public readonly int HitCount;
    public readonly float HitScore;
    public readonly int HitWordLength;
    public int TextLength;
    public readonly int CaseMatch;

    public MatchMetrics(int hitCount, in float hitScore, in int hitWordLength, in int textLength, in int caseMatch)
    {
        HitCount = hitCount;
        HitScore = hitScore;
        HitWordLength = hitWordLength;
        TextLength = textLength;
        CaseMatch = caseMatch;
    }

    /// <summary>
    /// Adds each field pairwise so a match built from parts keeps running totals. Adding None
    /// contributes -1 to HitCount and turns HitScore into NaN.
    /// </summary>
    public static MatchMetrics operator +(MatchMetrics left, MatchMetrics right)
    {
        var hitScore = left.HitScore + right.HitScore;
        var hitWordLength = left.HitWordLength + right.HitWordLength;
        var textLength = left.TextLength + right.TextLength;
        var caseMatch = left.CaseMatch + right.CaseMatch;
        return new MatchMetrics(left.HitCount + right.HitCount, in hitScore, in hitWordLength, in textLength, in caseMatch);
    }

    public static bool operator >(MatchMetrics left, MatchMetrics right)
    {
        return Compare(left, right) > 0;
    }

    public static bool operator <(MatchMetrics left, MatchMetrics right) => Compare(left, right) < 0;

    /// <summary>
    /// Returns the first nonzero field comparison in priority order. For example, with scores 2.0
    /// and 2.0 and HitCounts 3 and 1, HitScore ties and HitCount yields a positive result, so left
    /// &gt; right.
    /// </summary>
    private static int Compare(MatchMetrics left, MatchMetrics right)
    {
        var c = left.HitScore.CompareTo(right.HitScore);
        if (c == 0) c = left.HitCount.CompareTo(right.HitCount);
        if (c == 0) c = left.HitWordLength.CompareTo(right.HitWordLength);
        if (c == 0) c = left.TextLength.CompareTo(right.TextLength);
        if (c == 0) c = left.CaseMatch.CompareTo(right.CaseMatch);
        return c;
    }

    public static bool operator ==(MatchMetrics left, MatchMetrics right) => left.Equals(right);

    public static bool operator !=(MatchMetrics left, MatchMetrics right) => !left.Equals(right);

    public override bool Equals(object obj)
    {
        // The exact type check means only a boxed MatchMetrics can compare equal.
        return obj != null && obj.GetType() == typeof(MatchMetrics) && Equals((MatchMetrics)obj);
    }

    public bool Equals(MatchMetrics other)
    {
        return HitCount == other.HitCount
               && HitScore.Equals(other.HitScore)
               && HitWordLength == other.HitWordLength
               && TextLength == other.TextLength
               && CaseMatch == other.CaseMatch;
    }

    /// <summary>
    /// Combines the same five fields that Equals checks, so equal values always hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(HitCount, HitScore, HitWordLength, TextLength, CaseMatch);

    public override string ToString()
        => $"HitScore: {HitScore}, HitCount: {HitCount}, HitWordLength: {HitWordLength}, TextLength: {TextLength}, CaseMatch: {CaseMatch}";
}
