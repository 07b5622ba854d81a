/*
 * Pairs a float score with the match summary behind it as an immutable value; a ScoredMatch
 * converts to it implicitly through the one-argument constructor.
 */
using System.Diagnostics;

namespace VeltaZa.Backend.TextSearch.Services;

[DebuggerDisplay("Score = {Score}, {Match}")]
internal readonly partial struct MatchResult
{
    public readonly float Score;
    public readonly MatchSummary Match;

    public MatchResult(in float score, in MatchSummary match)
    {
        Score = score;
        Match = match;
    }

    public static implicit operator MatchResult(ScoredMatch scoredMatch) => new MatchResult(scoredMatch);
}
