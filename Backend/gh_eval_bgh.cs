/*
 * Registers a handler for three action types that pushes the matching setup or delete state record
 * to every connected SignalR client. The action's source id picks the state collection, and that
 * id is also the lookup key within it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR;

internal class gh_eval_ato : gh_eval_bg2<gh_eval_at0>
{
	private readonly IHubContext<gh_eval_a9> _hubContext;

	public gh_eval_ato(
		IHubContext<gh_eval_a9> hubContext,
		gh_eval_bhx<gh_eval_at0> stateStorage)
		: base(stateStorage)
	{

		_hubContext = hubContext;
	}

	public override IEnumerable<gh_eval_bgz<gh_eval_at0>> eval_md(gh_eval_bh2<gh_eval_at0> e)
	{
		yield return e.a<gh_eval_att>(NotifyStateChanged);
		yield return e.a<gh_eval_atu>(NotifyStateChanged);
		yield return e.a<gh_eval_at7>(NotifyStateChanged);
	}

	private void NotifyStateChanged(gh_eval_avk action)
	{
		gh_eval_ne msg;
		// The source id maps to a key that picks which collection to read; the same id then
		// indexes that collection.
		var sourceKey = GetSourceKey(action.eval_y());

		switch (sourceKey)
		{
			case "Index_Setup":
				// Reads the setup entry stored under the action's id, through base.eval_a cast to
				// gh_eval_bht.
				msg = ((gh_eval_bht<gh_eval_at0>)base.eval_a).eval_ap().SetupStates[action.eval_y()];
				break;
			case "Index_Delete":
				msg = ((gh_eval_bht<gh_eval_at0>)base.eval_a).eval_ap().DeleteStates[action.eval_y()];
				break;
			default:
				// Any other key sends nothing.
				return;
		}
		// The send is not awaited. For example, the key "Index_Setup" goes out as the event
		// "Index/Index_SetupUpdate".
		_hubContext.Clients.All.SendAsync($"Index/{sourceKey}Update", msg).ConfigureAwait(false);
	}

	private static string GetSourceKey(string sourceId)
	{
		return gh_eval_avv.eval_a(sourceId);
	}
}
