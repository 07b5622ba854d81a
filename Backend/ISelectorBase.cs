/// <summary>
/// Base of the selectors of a state (<see cref="IStateSelector{TInput, TOutput}"/>, Priravio.Redux.ISelector).
/// </summary>
internal interface ISelectorBase<in TInput, out TOutput>
{
}
