/// <summary>
/// Selects a value from a state.
/// </summary>
internal interface gh_eval_bhc<TInput, TOutput>
{
    TOutput qb(TInput input);
}
