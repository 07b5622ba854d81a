namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// Cuts a query text into its keywords.
/// </summary>
internal interface IKeywordGroupFactory
{
    Task<IKeywordGroup> Build(string queryText);
}
