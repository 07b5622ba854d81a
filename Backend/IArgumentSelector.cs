/// <summary>
/// Selects a value from a state and an argument.
/// </summary>
internal interface IArgumentSelector<TState, TArg, TResult>
{
    TResult a(TState state, TArg argument);
}
