[gh_eval_bfc]
internal sealed class gh_eval_atm : gh_eval_nr
{
	public gh_eval_atm(gh_eval_aug state)
		: base((gh_eval_nr)state)
	{
	}

	public gh_eval_atm a()
	{
		// Casting to gh_eval_nh selects the copying constructor, so this returns a copy that
		// carries Last and LastBatch.
		return new gh_eval_atm((gh_eval_nh)this);
	}

	public gh_eval_atm(gh_eval_nh copyFrom)
		: base(copyFrom)
	{
		// Any other source leaves both properties at their defaults.
		if (copyFrom is gh_eval_atm other)
		{
			Last = other.Last;
			LastBatch = other.LastBatch;
		}
	}

	public gh_eval_awk Last { get; set; }

	public gh_eval_atv LastBatch { get; set; }
}
