using System.Linq;
using Antlr4.Runtime;

/// <summary>
/// A query text in the query language (the UltraQuery search mode): its reading and its tokens.
/// </summary>
internal class UltraQuery
{
    public UltraQuery(string text)
    {
        var parsed = new VeltaZa.QueryLanguage.ParsedQuery(text);
        Expression = new QueryExpression(parsed);
        LexResult = new QueryLexResult(parsed.GetTokens()
            .Where(token => token.Type != TokenConstants.EOF && token.Type != gh_eval_agv.WS)
            .Select(token => new QueryToken(token, null))
            .ToArray());
    }

    public QueryExpression Expression { get; }

    public QueryLexResult LexResult { get; }

    public bool IsEmpty => LexResult.Tokens.Length == 0;
}
