using System.Collections.Generic;

/// <summary>
/// Provides the reducers of a store.
/// </summary>
internal interface gh_eval_bhs<TState> where TState : class
{
    IEnumerable<gh_eval_bhj<TState>> eval_dp();
}
