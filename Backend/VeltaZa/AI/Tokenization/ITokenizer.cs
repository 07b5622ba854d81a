namespace VeltaZa.AI.Tokenization;

/// <summary>
/// Turns texts into model inputs: per text the token ids, the token type ids and the attention mask, all padded to the
/// length of the longest text of the batch.
/// </summary>
internal interface ITokenizer
{
    IEnumerable<(long[] InputIds, long[] TokenTypeIds, long[] AttentionMask)> Encode(IEnumerable<string> texts);
}
