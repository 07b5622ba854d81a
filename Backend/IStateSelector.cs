/// <summary>
/// Selects a value from a state.
/// </summary>
internal interface IStateSelector<TInput, TOutput>
{
    TOutput Select(TInput input);
}
