namespace VeltaZa.AI.Tokenization;

/// <summary>
/// One tokenized sentence: its token ids, attention mask (1 for a token, 0 for padding) and token type ids.
/// </summary>
internal sealed class TokenizationInfo
{
    public TokenizationInfo(long[] inputIds, long[] attentionMask, long[] tokenTypeIds, Sentence sentence)
    {
        InputIds = inputIds;
        AttentionMask = attentionMask;
        TokenTypeIds = tokenTypeIds;
        Sentence = sentence;
    }

    public long[] InputIds { get; }

    public long[] AttentionMask { get; }

    public long[] TokenTypeIds { get; }

    public Sentence Sentence { get; }
}
