using Microsoft.ML.Tokenizers;

namespace VeltaZa.AI.Tokenization;

/// <summary>
/// The BERT WordPiece tokenizer of a pre-trained model, read from the model's <c>vocab.txt</c> (Microsoft.ML.Tokenizers'
/// <see cref="BertTokenizer" />): <c>[CLS]</c> text <c>[SEP]</c>, cut to <see cref="MaxTokens" />.
/// </summary>
internal class PreTrainedTokenizer : ITokenizer
{
    private readonly BertTokenizer _tokenizer;

    public PreTrainedTokenizer(string vocabPath, int maxTokens = 512, bool lowerCase = true)
    {
        _tokenizer = BertTokenizer.Create(vocabPath, new BertOptions { LowerCaseBeforeTokenization = lowerCase });
        MaxTokens = maxTokens;
    }

    public int MaxTokens { get; }

    public IEnumerable<(long[] InputIds, long[] TokenTypeIds, long[] AttentionMask)> Encode(IEnumerable<string> texts)
    {
        var encoded = texts
            .Select(text => _tokenizer.EncodeToIds(text ?? string.Empty, MaxTokens, out _, out _))
            .ToArray();
        var length = encoded.Length == 0 ? 0 : encoded.Max(ids => ids.Count);
        foreach (var ids in encoded)
        {
            var inputIds = new long[length];
            var tokenTypeIds = new long[length];
            var attentionMask = new long[length];
            for (var i = 0; i < ids.Count; i++)
            {
                inputIds[i] = ids[i];
                attentionMask[i] = 1;
            }

            yield return (inputIds, tokenTypeIds, attentionMask);
        }
    }
}
