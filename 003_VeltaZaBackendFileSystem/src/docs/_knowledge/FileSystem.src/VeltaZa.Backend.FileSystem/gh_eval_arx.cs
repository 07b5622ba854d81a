internal class WeightEstimator
{
	public virtual WeightEstimate Estimate(gh_eval_oo file)
	{
		WeightEstimate estimate = new WeightEstimate();
		estimate.Priority = this.GetPriority(file);
		estimate.Weight = this.GetWeight(file);
		return estimate;
	}

	public virtual int GetPriority(gh_eval_oo file)
	{
		return -1;
	}

	public virtual long GetWeight(gh_eval_oo file)
	{
		if (((gh_eval_om)file).Size <= 0L)
		{
			return 1L;
		}
		return ((gh_eval_om)file).Size;
	}

	public WeightEstimator()
	{
	}
}
