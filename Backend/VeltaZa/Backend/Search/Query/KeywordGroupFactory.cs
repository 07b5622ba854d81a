namespace VeltaZa.Backend.Search.Query;

/// <summary>
/// Cuts a query text into its keywords (<see cref="KeywordGroup"/>).
/// </summary>
internal class KeywordGroupFactory : IKeywordGroupFactory
{
    public Task<IKeywordGroup> Build(string queryText) => Task.FromResult<IKeywordGroup>(new KeywordGroup(queryText?.Trim()));
}
