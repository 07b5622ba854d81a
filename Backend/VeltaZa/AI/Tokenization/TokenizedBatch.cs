using Collections.Pooled;

namespace VeltaZa.AI.Tokenization;

/// <summary>
/// The sentences of one batch, tokenized to one length (<see cref="MaxTokenLength" />).
/// </summary>
internal sealed class TokenizedBatch : IDisposable
{
    private readonly PooledList<TokenizationInfo> _tokenInfos;

    public TokenizedBatch(PooledList<TokenizationInfo> tokenInfos)
    {
        _tokenInfos = tokenInfos;
        MaxTokenLength = tokenInfos.Count == 0 ? 0 : tokenInfos.Max(info => info.InputIds.Length);
    }

    public int BatchCount => _tokenInfos.Count;

    public int MaxTokenLength { get; }

    public IEnumerable<TokenizationInfo> TokenInfos => _tokenInfos;

    public void Dispose() => _tokenInfos.Dispose();
}
