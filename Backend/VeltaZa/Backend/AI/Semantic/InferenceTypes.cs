/*
 * Pairs each tokenized input's source with a pooled list of token ids, and gathers inputs into a
 * batch whose Dispose returns every inner list to the pool, then the outer one.
 */
using System.Diagnostics;
using Collections.Pooled;

namespace VeltaZa.Backend.AI.Semantic;

[DebuggerDisplay("InputSource={InputSource}, TokenCount={TokenIds.Count}")]
internal struct TokenizedInput // Tokenize: self-describes source of each token
{
    public gh_eval_bbp InputSource;
    public PooledList<gh_eval_a8h> TokenIds;

    public TokenizedInput(gh_eval_bbp inputSource, PooledList<gh_eval_a8h> tokenIds)
    {
        InputSource = inputSource;
        TokenIds = tokenIds;
    }
}

[DebuggerDisplay("TokenCount={Tokens.Count}")]
internal struct TokenizedBatch : IDisposable // Tokenize: owns list, not the strings
{
    public PooledList<TokenizedInput> Tokens;

    public TokenizedBatch(PooledList<TokenizedInput> tokens)
    {
        Tokens = tokens;
    }

    public void Dispose()
    {
        // Inner lists go first, because once Tokens is disposed its entries can no longer be read.
        for (var i = 0; i < Tokens.Count; i++)
            Tokens[i].TokenIds.Dispose();

        Tokens.Dispose();
    }
}
