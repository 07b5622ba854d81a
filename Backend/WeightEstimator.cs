/*
 * Builds a WeightEstimate by calling the overridable GetPriority and GetWeight; by default
 * priority is -1 and weight is the file's size.
 */
using VeltaZa;

internal class WeightEstimator
{
	public virtual WeightEstimate Estimate(IFileObject file)
	{
		WeightEstimate estimate = new WeightEstimate();
		estimate.Priority = this.GetPriority(file);
		estimate.Weight = this.GetWeight(file);
		return estimate;
	}

	public virtual int GetPriority(IFileObject file)
	{
		return -1;
	}

	public virtual long GetWeight(IFileObject file)
	{
		// The file must also implement IFileEntry or the cast throws; a size of 0 or below becomes
		// 1, so the weight is always positive.
		if (((IFileEntry)file).Size <= 0L)
		{
			return 1L;
		}
		return ((IFileEntry)file).Size;
	}

	public WeightEstimator()
	{
	}
}
