/// <summary>
/// SystemAppService's index service (SearchIndexService). Declared nowhere; SystemAppService calls none of its members; the
/// search result composer (gpm.cs SearchResultComposer) asks it whether results carry their details (none do).
/// </summary>
internal class SearchIndexService
{
    public bool ShouldIncludeDetails()
    {
        return false;
    }
}
