/// <summary>
/// The mode a query is parsed and searched in (the search context's, gh_eval_ark).
/// </summary>
internal enum gh_eval_h6
{
}
