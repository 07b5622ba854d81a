/// <summary>
/// A state update that builds the new state synchronously.
/// </summary>
internal interface gh_eval_bh7<TState>
{
    TState qe(TState state);
}
