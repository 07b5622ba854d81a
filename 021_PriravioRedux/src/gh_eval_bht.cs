/// <summary>
/// Read access to the current state of a store.
/// </summary>
internal interface gh_eval_bht<TState>
{
    TState eval_ap();
}
