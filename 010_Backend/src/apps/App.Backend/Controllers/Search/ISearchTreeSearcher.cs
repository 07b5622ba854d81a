/// <summary>
/// The search-tree searcher the search controller takes (its gh_eval_ap7, BoxService, which waits for its own missing types; see the README). The controller calls none of its members: SearchTree runs through SearchV2Async.
/// </summary>
internal interface ISearchTreeSearcher
{
}
