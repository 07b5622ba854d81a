using System.Collections.Generic;
using Priravio;

/// <summary>
/// Provides the state listeners of a store.
/// </summary>
internal interface gh_eval_bhq<TState> where TState : class, new()
{
    IEnumerable<gh_eval_bhl<TState>> eval_a();
}
