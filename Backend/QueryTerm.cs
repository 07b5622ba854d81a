/// <summary>
/// A term of a query element: its text and where it stands in the query text.
/// </summary>
internal class QueryTerm
{
    public QueryTerm(string text, int startIndex, int stopIndex, QueryTermKind kind)
    {
        Text = text;
        StartIndex = startIndex;
        StopIndex = stopIndex;
        Kind = kind;
    }

    public string Text { get; }

    public int StartIndex { get; }

    public int StopIndex { get; }

    public QueryTermKind Kind { get; }
}
