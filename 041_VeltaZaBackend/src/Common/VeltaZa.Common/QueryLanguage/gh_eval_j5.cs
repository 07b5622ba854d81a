/// <summary>
/// An item of a query expression (gh_eval_j1): one clause of the search.
/// </summary>
internal class gh_eval_j5
{
}
