/// <summary>
/// Creates the context of a new request in its own service scope.
/// </summary>
internal interface gh_eval_abe
{
	gh_eval_abb eval_gd();
}
