/// <summary>
/// The search controller's result mapper (gh_eval_app). Declared nowhere; SearchV2Async's results come mapped from the searcher.
/// </summary>
internal class gh_eval_app
{
}
