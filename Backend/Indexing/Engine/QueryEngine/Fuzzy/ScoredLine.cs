/*
 * Pairs a volume index node with its float score and a ulong order value; the comparers here rank
 * by score, then break ties by the node's name length.
 */
#nullable enable

namespace Indexing.Engine.QueryEngine.Fuzzy;

/// <summary>
/// Scored line result with ordering tie-breaker.
/// </summary>
internal readonly struct ScoredLine
{
    public readonly VolumeIndexNode line;
    public readonly float score;
    public readonly ulong order;

    /// <summary>
    /// Lines built with this constructor all share an order of 0.
    /// </summary>
    public ScoredLine(in VolumeIndexNode line, in float score)
    {
        this.line = line;
        this.score = score;
        order = 0;
    }

    public ScoredLine(in VolumeIndexNode line, in float score, in ulong order)
    {
        this.line = line;
        this.score = score;
        this.order = order;
    }
}
