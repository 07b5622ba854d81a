/*
 * Holds one MatchItem with its float Score; both properties are settable.
 */
namespace VeltaZa.Backend.AI.Semantic.Search;

internal class ScoredMatch
{
    public MatchItem Match { get; set; }

    public float Score { get; set; }
}
