using System.Threading.Tasks;

/// <summary>
/// A state update that builds the new state asynchronously.
/// </summary>
internal interface IAsyncStateUpdateAction<TState>
{
    Task<TState> ApplyAsync(TState state);
}
