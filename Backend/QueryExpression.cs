/// <summary>
/// The query-language reading (039 ParsedQuery) of a query text.
/// </summary>
internal class QueryExpression
{
    public QueryExpression(VeltaZa.QueryLanguage.ParsedQuery parsed)
    {
        Parsed = parsed;
    }

    public VeltaZa.QueryLanguage.ParsedQuery Parsed { get; }
}
