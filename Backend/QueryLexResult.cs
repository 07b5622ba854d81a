/// <summary>
/// The tokens of a query text as the query language's lexer cuts them.
/// </summary>
internal class QueryLexResult
{
    public QueryLexResult(QueryToken[] tokens)
    {
        Tokens = tokens;
    }

    public QueryToken[] Tokens { get; }
}
