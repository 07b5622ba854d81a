using System.Threading.Tasks;

/// <summary>
/// Loads the initial state of a store.
/// </summary>
internal interface IStateLoader<TState>
{
    Task<TState> LoadStateAsync();
}
