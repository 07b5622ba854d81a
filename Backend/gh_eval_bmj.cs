/*
 * State record for index deletion that holds the last item and the last batch, with LastCommitted
 * kept but obsolete.
 */
using System;

[gh_eval_bfc]
internal class gh_eval_atn : gh_eval_ns
{
	public gh_eval_atn()
	{
	}

	public gh_eval_atn(gh_eval_nh state)
		: base(state)
	{
	}

	public gh_eval_awk Last { get; set; }

	public gh_eval_atv LastBatch { get; set; }

	[Obsolete]
	public gh_eval_atv LastCommitted { get; set; }
}
