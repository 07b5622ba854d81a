/// <summary>
/// Base of the selectors of a state (<see cref="gh_eval_bhc{TInput, TOutput}"/>, Priravio.Redux.ISelector).
/// </summary>
internal interface gh_eval_bhb<in TInput, out TOutput>
{
}
