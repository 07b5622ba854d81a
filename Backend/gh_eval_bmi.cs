/// <summary>
/// State record for index setup that adds the last item, the last batch and a status text to the
/// base state.
/// </summary>
[gh_eval_bfc]
internal class gh_eval_atp : gh_eval_ns
{
	public gh_eval_atp()
	{
	}

	public gh_eval_atp(gh_eval_nh copyFrom)
		: base(copyFrom)
	{
		// StatusText is copied only from a gh_eval_atq; otherwise it stays null.
		if (copyFrom is gh_eval_atq setupState)
		{
			StatusText = setupState.StatusText;
		}
	}

	public gh_eval_awk Last { get; set; }

	public gh_eval_atv LastBatch { get; set; }

	public string StatusText { get; set; }
}
