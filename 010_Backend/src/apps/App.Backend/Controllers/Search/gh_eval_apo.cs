/// <summary>
/// The search controller's search options (gh_eval_apo). Declared nowhere; the controller reads none of them.
/// </summary>
internal class gh_eval_apo
{
}
