/// <summary>
/// The search controller's vector search (gh_eval_avq). Declared nowhere; the controller calls none of its members (semantic search is 035's).
/// </summary>
internal class gh_eval_avq
{
}
