/*
 * Immutable tally of hit statistics for one match. A MatchMetrics converts to it implicitly by
 * copying its five fields, and two summaries can be added field by field, so partial results fold
 * into one total.
 */
namespace VeltaZa.Backend.TextSearch.Services;

internal readonly struct MatchSummary
{
    public readonly int HitCount;
    public readonly float HitScore;
    public readonly int HitWordLength;
    public readonly int TextLength;
    public readonly int CaseMatch;

    public MatchSummary(int hitCount, in float hitScore, in int hitWordLength, in int textLength, in int caseMatch)
    {
        HitCount = hitCount;
        HitScore = hitScore;
        HitWordLength = hitWordLength;
        TextLength = textLength;
        CaseMatch = caseMatch;
    }

    public MatchSummary(MatchMetrics metrics)
        : this(metrics.HitCount, in metrics.HitScore, in metrics.HitWordLength, in metrics.TextLength, in metrics.CaseMatch)
    {
    }

    /// <summary>
    /// Plain field-wise sum with no averaging or normalization. For example, hit counts 2 and 3
    /// give 5, and text lengths 10 and 4 give 14, so HitScore keeps growing with each summary
    /// added.
    /// </summary>
    public static MatchSummary operator +(MatchSummary left, MatchSummary right)
    {
        var hitScore = left.HitScore + right.HitScore;
        var hitWordLength = left.HitWordLength + right.HitWordLength;
        var textLength = left.TextLength + right.TextLength;
        var caseMatch = left.CaseMatch + right.CaseMatch;
        return new MatchSummary(left.HitCount + right.HitCount, in hitScore, in hitWordLength, in textLength, in caseMatch);
    }

    public static implicit operator MatchSummary(MatchMetrics metrics) => new MatchSummary(metrics);
}
