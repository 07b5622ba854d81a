/// <summary>
/// The options of a file search of the query service (<see cref="gh_eval_aq8"/>); its callers pass only the default.
/// </summary>
internal enum gh_eval_aq3
{
	Default
}
