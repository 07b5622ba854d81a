/// <summary>
/// The text a query element was read from.
/// </summary>
internal class QueryParseContext
{
    public QueryParseContext(string text)
    {
        Text = text;
    }

    public string Text { get; }
}
