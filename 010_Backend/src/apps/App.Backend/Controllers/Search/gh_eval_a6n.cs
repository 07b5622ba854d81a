/// <summary>
/// SystemAppService's state provider (gh_eval_a6n). Declared nowhere; SystemAppService reads none of it.
/// </summary>
internal class gh_eval_a6n
{
}
