/// <summary>
/// A view of one store (implemented by the store accessor).
/// </summary>
internal interface gh_eval_bij<TState> where TState : class, new()
{
}
