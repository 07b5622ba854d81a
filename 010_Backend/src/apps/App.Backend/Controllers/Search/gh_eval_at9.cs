/// <summary>
/// SystemAppService's index service (gh_eval_at9). Declared nowhere; SystemAppService calls none of its members.
/// </summary>
internal class gh_eval_at9
{
}
