/// <summary>
/// The event SystemAppService's event bus carries (gh_eval_a4g). Declared nowhere; SystemAppService publishes none.
/// </summary>
internal class gh_eval_a4g
{
}
