namespace VeltaZa.Backend.Queries;

/// <summary>
/// What the query compiler asks of the search engine while it translates a query (QueryCompileOptions).
/// </summary>
internal interface QueryCompileOptions
{
    /// <summary>
    /// The words of the synonym group that holds <paramref name="word"/>, or null when it has none.
    /// </summary>
    string[]? GetSynonyms(string word);
}
