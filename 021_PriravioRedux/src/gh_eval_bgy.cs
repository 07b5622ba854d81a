using System.Collections.Generic;
using Priravio;

/// <summary>
/// Provides the action handlers of a store.
/// </summary>
internal interface gh_eval_bgy<TState> where TState : class, new()
{
    IEnumerable<gh_eval_bgz<TState>> eval_dn();
}
