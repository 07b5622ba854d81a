/// <summary>
/// A state update that builds the new state synchronously.
/// </summary>
internal interface ISyncStateUpdateAction<TState>
{
    TState Apply(TState state);
}
