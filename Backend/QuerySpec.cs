#nullable enable

/// <summary>
/// A query together with an optional duration.
/// </summary>
internal class QuerySpec
{
    private string query;

    /// <summary>
    /// Null means no duration was given; the query is stored as passed, without checks.
    /// </summary>
    private int? duration;

    public QuerySpec(string query, int? duration)
    {
        Query = query;
        Duration = duration;
    }

    public string Query
    {
        get => query;
        set => query = value;
    }

    public int? Duration
    {
        get => duration;
        set => duration = value;
    }
}
