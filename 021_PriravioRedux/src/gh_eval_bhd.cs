/// <summary>
/// Selects a value from a state and an argument.
/// </summary>
internal interface gh_eval_bhd<TState, TArg, TResult>
{
    TResult a(TState state, TArg argument);
}
