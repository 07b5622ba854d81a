/// <summary>
/// The search controller's query builder (gh_eval_aq8; the similar search gh_eval_ap7 takes it as its search context provider). Declared nowhere; the controller calls none of its members: its searches build their queries in SearchV2Async.
/// </summary>
internal class gh_eval_aq8
{
}
