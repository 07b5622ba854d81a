/// <summary>
/// The index evaluator the search controller takes (its gh_eval_awm, 003 IndexEvaluator, which waits for its own missing types). The controller calls none of its members.
/// </summary>
internal interface IIndexEvaluator
{
}
