/*
 * Loads all stored sources and states, deletes states that match no source, and returns the
 * matching ones keyed by Id; a and eval_dr do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;

class gh_eval_aw8 : gh_eval_bh0<gh_eval_aw9>
{
    private readonly NHibernate.ISession session;

    private gh_eval_a6n store;

    public gh_eval_aw8(ISession A_0, gh_eval_a6n A_1)
    {
        session = A_0;
        store = A_1;
    }

    public void a(gh_eval_aw9 A_0)
    {
    }

    public Task eval_dr(gh_eval_aw9 A_0)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// 异步删除
    /// </summary>
    /// <returns></returns>
    private async Task DeleteAsync<T>(T[] states) where T : gh_eval_axe
    {
        // Null or empty input issues no query.
        if (states != null && states.Any())
        {
            // Only rows whose Id both starts with Fetch_Setup and is in the list are removed, so
            // other unmatched states stay stored.
            await session.CreateQuery(@$"delete from {typeof(T).FullName} where Id like '{"Fetch_Setup"}%' and Id in (:ids)").SetParameterList("ids", states.Select(state => state.Id).ToArray()).ExecuteUpdateAsync();
        }
    }

    /// <summary>
    /// 异步读取
    /// </summary>
    /// <returns></returns>
    public async Task<gh_eval_aw9> eval_dq()
    {
        var sources = await session.Query<gh_eval_a0i>().ToListAsync() ?? new List<gh_eval_a0i>();
        var states = await session.Query<gh_eval_axe>().ToListAsync() ?? new List<gh_eval_axe>();

        // A state matches when some source Id occurs inside its Id or equals its SourceId, e.g.
        // state "x_S1" matches source "S1".
        var groups = states
            .GroupBy(state => sources.Any(source => state.Id.Contains(source.Id) || state.SourceId == source.Id))
            .ToDictionary(group => group.Key, group => group.ToArray());

        // Unmatched states (key false) are deleted before matched ones are mapped.
        await DeleteAsync<gh_eval_axe>(gh_eval_abo.eval_a<bool, gh_eval_axe[]>(groups, false));

        var valid = gh_eval_abo.eval_a<bool, gh_eval_axe[]>(groups, true);

        var result = new gh_eval_aw9();
        // Duplicate state Ids make ToImmutableDictionary throw; a null group gives an empty map.
        result.States = valid?.ToImmutableDictionary(
                            state => state.Id,
                            state => gh_eval_a6v.a<gh_eval_axe>(store.eval_a(), state).a<gh_eval_axg>(new gh_eval_axg((gh_eval_ayl)state)))
                        ?? ImmutableDictionary<string, gh_eval_axg>.Empty;
        return result;
    }
}
