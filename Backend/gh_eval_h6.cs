/// <summary>
/// The mode a query is parsed and searched in (the search context's, SearchContextOptions).
/// </summary>
internal enum gh_eval_h6
{
}
