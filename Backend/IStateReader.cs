/// <summary>
/// Read access to the current state of a store.
/// </summary>
internal interface IStateReader<TState>
{
    TState GetState();
}
