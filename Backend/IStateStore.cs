/// <summary>
/// A store that holds a state and hands out its current value.
/// </summary>
internal interface IStateStore<TState>
{
    TState GetState();
}
