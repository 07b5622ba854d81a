using System.Collections.Generic;
using Priravio;

/// <summary>
/// Contributes reducers, effects and action handlers to a store.
/// </summary>
internal interface gh_eval_bhp<TState> where TState : class, new()
{
    IEnumerable<gh_eval_bhj<TState>> eval_p0(gh_eval_bib<TState> context);

    IEnumerable<gh_eval_bhl<TState>> eval_p1(gh_eval_bhi<TState> context);

    IEnumerable<gh_eval_bgz<TState>> eval_md(gh_eval_bh2<TState> context);
}
