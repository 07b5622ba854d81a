using System.Threading.Tasks;

/// <summary>
/// Loads the initial state of a store.
/// </summary>
internal interface gh_eval_bh0<TState>
{
    Task<TState> eval_dq();
}
