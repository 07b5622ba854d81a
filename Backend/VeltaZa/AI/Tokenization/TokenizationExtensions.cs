using Collections.Pooled;

namespace VeltaZa.AI.Tokenization;

internal static class TokenizationExtensions
{
    /// <summary>
    /// Tokenizes the sentences as one batch.
    /// </summary>
    public static TokenizedBatch Tokenize(IEnumerable<Sentence> sentences, ITokenizer tokenizer)
    {
        var sentenceArray = sentences.ToArray();
        var index = 0;
        var infos = new PooledList<TokenizationInfo>(sentenceArray.Length);
        foreach (var encoded in tokenizer.Encode(sentenceArray.Select(sentence => sentence.Fragment.Text)))
        {
            infos.Add(new TokenizationInfo(encoded.InputIds, encoded.AttentionMask, encoded.TokenTypeIds, sentenceArray[index++]));
        }

        return new TokenizedBatch(infos);
    }
}
