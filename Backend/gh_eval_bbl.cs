/*
 * Holds one model input row with its ids, mask, optional token-type ids and source, and a() hands
 * on the three arrays without the source.
 */
using System.Diagnostics;

[DebuggerDisplay("InputSource={InputSource}")]
internal struct gh_eval_bbl(long[] inputIds, long[] attentionMask, long[]? tokenTypeIds, gh_eval_bbp inputSource) : gh_eval_bbk
{
    public readonly gh_eval_bbp eval_a { get; } = inputSource;

    public readonly long[] InputIds { get; } = inputIds;

    public readonly long[] AttentionMask { get; } = attentionMask;

    public readonly long[]? TokenTypeIds { get; } = tokenTypeIds;

    public gh_eval_bbm a() => new gh_eval_bbm(InputIds, AttentionMask, TokenTypeIds);
}
