/// <summary>
/// Gives the context of the current request.
/// </summary>
internal interface gh_eval_abc
{
	gh_eval_abb eval_gc();
}
