namespace VeltaZa.Backend.TextSearch.Services;

/// <summary>
/// The part of MatchResult that its conversion from a scored match calls: the score and the match's summary.
/// </summary>
internal readonly partial struct MatchResult
{
    public MatchResult(ScoredMatch scoredMatch)
        : this(scoredMatch.Score, scoredMatch.Match)
    {
    }
}
