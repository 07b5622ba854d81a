/// <summary>
/// The ordered source searcher the search controller takes (its gh_eval_apw, Engine2 OrderedSourceSearcher, which waits for its own missing types; see the README). The controller calls none of its members.
/// </summary>
internal interface IOrderedSourceSearcher
{
}
