/// <summary>
/// The base of the file system's small state records (IntTripleState, EmptyState, NullableIntTripleState, gh_eval_ats).
/// </summary>
internal abstract class gh_eval_avk
{
}
