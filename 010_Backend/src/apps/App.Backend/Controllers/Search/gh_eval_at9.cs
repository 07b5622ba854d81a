/// <summary>
/// SystemAppService's index service (gh_eval_at9). Declared nowhere; SystemAppService calls none of its members; the
/// search result composer (gpm.cs SearchResultComposer) asks it whether results carry their details (none do).
/// </summary>
internal class gh_eval_at9
{
    public bool eval_h()
    {
        return false;
    }
}
