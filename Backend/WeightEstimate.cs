/// <summary>
/// Carries a priority and a 64-bit weight as settable values with no validation.
/// </summary>
internal sealed class WeightEstimate
{
	public int Priority
	{
		get
		{
			return this.priority;
		}
		set
		{
			this.priority = value;
		}
	}

	public long Weight
	{
		get
		{
			return this.weight;
		}
		set
		{
			this.weight = value;
		}
	}

	private int priority;

	private long weight;
}
